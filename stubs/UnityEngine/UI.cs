// Stand-in for the Unity engine: events, the event system's handlers, UI components and TextMesh Pro's label.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler { void OnDeselect(BaseEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        private float current;

        public float minValue;
        public float maxValue = 1;

        // Kept within minValue..maxValue.
        public float value
        {
            get => current;
            set => current = System.Math.Min(System.Math.Max(value, minValue), maxValue);
        }
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component, IPointerClickHandler
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        // Invokes onClick only while the button is interactable.
        public void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored and the component's active state is not checked. Unity's Button
            // also requires the left button and an active, enabled component.
            if (interactable) onClick.Invoke();
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
        public float fontSize = 36;
    }
}
