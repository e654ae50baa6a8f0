/*
 * Wraps one menu button. It forwards clicks to a listener as its stored index, exposes alpha and
 * interactability for MenuController's fades, and animates its TextMeshPro font size. Pointer
 * enter grows the label to the base size times magnification; pointer exit shrinks it back unless
 * the button is selected, and deselect always shrinks it. The two animations are started by name
 * so they can be stopped by name, and the magnifying and unmagnifying flags keep them from
 * overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// Guarantees a Button on the same object; the btn field is still the serialized reference actually
/// used.
/// </summary>
[RequireComponent(typeof(Button))]
public class MenuItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    [Header("UI Components")]
    [SerializeField]
    private TextMeshProUGUI label;
    [SerializeField]
    private Button btn;
    [SerializeField]
    private CanvasRenderer btnRenderer;

    private Action<int> clickListener;
    private int index;
    /// <summary>
    /// Base size captured in Awake when a label exists; the targets derive from it, e.g. 36 with
    /// magnification 1.2 gives a 43.2 grow target and 36 to shrink back to.
    /// </summary>
    private float fontSize;
    private bool isSelected;
    private bool magnifying;
    private bool unmagnifying;

    [Header("Magnification settings")]
    [SerializeField]
    private float magnification = 1.0f;
    [SerializeField]
    private float magnificationDuration = 1.0f;



    private void Awake()
    {
        if (!btn)
        {
            Debug.LogError("Missing btn reference (typeOf(Button))", this);
        }

        if (!label)
        {
            Debug.LogWarning("Missing label reference (typeOf(TextMeshProUGUI))", this);
        }
        else
        {
            // only works with TMPro
            fontSize = label.fontSize;
        }

        if (!btnRenderer)
        {
            Debug.LogWarning("Missing renderer reference (typeOf(CanvasRenderer))", this);
        }
    }

    private void Start()
    {
        // full transparency at start
        SetAlpha(0.0f);
    }

    private void Onclick()
    {
        if (clickListener != null)
        {
            clickListener(index);
        }
    }

    private void OnDestroy()
    {
        clickListener = null;
    }




    public void SetAlpha(float value)
    {
        if (btnRenderer)
        {
            btnRenderer.SetAlpha(value);
        }
    }

    /// <summary>
    /// Without a renderer this reports 0, so a MenuController fade then starts from fully
    /// transparent.
    /// </summary>
    public float GetAlpha()
    {
        if (btnRenderer)
        {
            return btnRenderer.GetAlpha();
        }

        return 0.0f;
    }

    public void SetInteractable(bool value)
    {
        btn.interactable = value;
    }

    public void SetIndex(int newIndex)
    {
        index = newIndex;
    }

    public void SetTitle(string newTitle)
    {
        if (label)
        {
            label.text = newTitle;
        }
    }

    public void SetListener(Action<int> newListener)
    {
        clickListener = newListener;
        // RemoveAllListeners drops only listeners added from code, so repeated calls leave a
        // single Onclick while the inspector's persistent listeners stay.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(Onclick);
    }




    public void OnPointerEnter(PointerEventData eventData)
    {
        // A running grow is left alone; a running shrink is stopped first so both never change the
        // size at once.
        if (!magnifying)
        {
            if (unmagnifying)
            {
                StopCoroutine("Unmagnify");
                unmagnifying = false;
            }

            StartCoroutine("Magnify");
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // A selected button keeps its enlarged label when the pointer leaves. Stopping Unmagnify
        // before restarting it avoids two copies running.
        if (!isSelected)
        {
            if (magnifying)
            {
                StopCoroutine("Magnify");
                magnifying = false;
            }

            StopCoroutine("Unmagnify");
            StartCoroutine("Unmagnify");
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        isSelected = true;
    }


    public void OnDeselect(BaseEventData eventData)
    {
        isSelected = false;

        if (magnifying)
        {
            StopCoroutine("Magnify");
            magnifying = false;
        }
        StopCoroutine("Unmagnify");
        StartCoroutine("Unmagnify");
    }




    private IEnumerator Magnify()
    {
        magnifying = true;

        float current = 0.0f;
        float startFontSize = label.fontSize;
        float start = Time.unscaledTime;

        while (current <= magnificationDuration)
        {
            yield return new WaitForSecondsRealtime(0.0001f);

            // count time (do not use Time.deltaTime, Time.timeScale = 0)
            current = Time.unscaledTime - start;

            // Each animation starts from the label's current size, so a reversed animation
            // continues smoothly. For example, leaving at 40 during a 36→43.2 grow shrinks from 40
            // back to 36.
            label.fontSize = Mathf.Lerp(startFontSize, (fontSize * magnification), current / magnificationDuration);
        }

        magnifying = false;
    }

    private IEnumerator Unmagnify()
    {
        unmagnifying = true;

        float current = 0.0f;
        float startFontSize = label.fontSize;
        float start = Time.unscaledTime;

        while (current <= magnificationDuration)
        {
            yield return new WaitForSecondsRealtime(0.0001f);

            // count time (do not use Time.deltaTime, Time.timeScale = 0)
            current = Time.unscaledTime - start;

            label.fontSize = Mathf.Lerp(startFontSize, fontSize, current / magnificationDuration);
        }

        unmagnifying = false;
    }

}
