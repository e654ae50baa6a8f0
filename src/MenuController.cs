/*
 * Builds a fading menu. On Awake one MenuItem is created per title under the container, each
 * reporting its position index to OnItemClick, and every CanvasRenderer below this object is made
 * transparent. Start fades them all in over fadeInOutDuration, keeping buttons non-interactable
 * until the fade ends, then calls startCompletion. OnClose fades out and destroys the menu.
 * OnItemClick is empty here, so subclasses override it to react to clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class MenuController : MonoBehaviour
{
    [Tooltip("All button titles. Titles number define the buttons number.")]
    [SerializeField]
    private List<String> btnTitles = null;
    [Tooltip("Prefab used to create buttons (typeOf <MenuItem>).")]
    [SerializeField]
    private MenuItem itemPrefab;
    [Tooltip("Transform used like buttons parent.")]
    [SerializeField]
    private Transform btnContainer;
    [Tooltip("Duration used to menu appearance/disappearance.")]
    [SerializeField]
    private float fadeInOutDuration;

    // UI buttons
    private List<MenuItem> btnList;
    /// <summary>
    /// Captured once at the end of Build; the fades only touch renderers that existed then,
    /// including those of the new buttons.
    /// </summary>
    private CanvasRenderer[] childRenderers;

    // Completion after default animation
    public Action startCompletion;


    // buttons are created dynamically from the titles
    private void Build()
    {
        // Either missing reference stops the build before any button is created.
        if (!itemPrefab)
        {
            Debug.LogError("Missing prefab", this);
            return;
        }
        
        if (!btnContainer)
        {
            Debug.LogError("Buttons container not set", this);
            return;
        }

        // remove all buttons when rebuild
        if (btnList != null)
        {
            // On a rebuild the old button objects are destroyed and the list emptied, so indices
            // restart at 0.
            foreach (MenuItem item in btnList)
            {
                Destroy(item.gameObject);
            }
            btnList.Clear();
        }
        else
        {
            btnList = new List<MenuItem>();
        }

        // only instantiate if btnTitles is correct
        if (btnTitles != null && btnTitles.Count > 0)
        {
            for (int i = 0; i < btnTitles.Count; i++)
            {
                MenuItem newBtn = Instantiate(itemPrefab, btnContainer);
                newBtn.SetListener(OnItemClick);
                newBtn.SetTitle(btnTitles[i]);
                newBtn.SetIndex(i);
                newBtn.SetAlpha(0.0f);
                btnList.Add(newBtn);
            }
        }

        childRenderers = this.gameObject.GetComponentsInChildren<CanvasRenderer>();
        foreach (CanvasRenderer renderer in childRenderers)
        {
            renderer.SetAlpha(0.0f);
        }
    }


    private IEnumerator FadeIn(float duration, Action completion = null)
    {
        float current = 0.0f;
        float start = Time.unscaledTime;
        // The fade starts from the first button's current alpha (0 with no buttons) and applies it
        // to every child renderer, so a later fade starts from the level the previous one left.
        float startAlpha = btnList.Count > 0 ? btnList[0].GetAlpha() : 0.0f;

        // disable all interactions
        foreach (MenuItem item in btnList)
        {
            item.SetInteractable(false);
        }

        while (current <= duration)
        {
            // A tiny realtime wait yields about one frame per step and keeps running while
            // Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(0.0001f);

            // count time (do not use Time.DeltaTime, scale must be 0)
            current = Time.unscaledTime - start;

            foreach (CanvasRenderer renderer in childRenderers)
            {
                // Mathf.Lerp clamps t to 0..1, and the loop runs once past the duration, so the
                // last step lands exactly on 1. For example, with a 0.5 s duration, 0.25 s elapsed
                // gives alpha 0.5.
                renderer.SetAlpha(Mathf.Lerp(startAlpha, 1.0f, current / duration));
            }
        }

        // restore all interactions
        foreach (MenuItem item in btnList)
        {
            item.SetInteractable(true);
        }

        // eventual completion method
        if (completion != null)
        {
            completion();
        }
    }

    private IEnumerator FadeOut(float duration, Action completion)
    {
        float current = 0.0f;
        float start = Time.unscaledTime;
        float startAlpha = btnList.Count > 0 ? btnList[0].GetAlpha() : 0.0f;

        // disable all interactions
        foreach (MenuItem item in btnList)
        {
            item.SetInteractable(false);
        }

        while (current <= duration)
        {
            yield return new WaitForSecondsRealtime(0.0001f);

            // count time (do not use Time.DeltaTime, scale must be 0)
            current = Time.unscaledTime - start;

            foreach (CanvasRenderer renderer in childRenderers)
            {
                renderer.SetAlpha(Mathf.Lerp(startAlpha, 0.0f, current / duration));
            }
        }

        // eventual completion method
        if (completion != null)
        {
            completion();
        }
    }


    public void OnClose(Action completion)
    {
        // Destroy is deferred to the end of the frame, so the caller's completion still runs after
        // it. Buttons stay non-interactable because FadeOut never re-enables them.
        StartCoroutine(FadeOut(fadeInOutDuration, () =>
        {
            Destroy(gameObject);

            if (completion != null)
            {
                completion();
            }
        }));
    }




    public virtual void Awake()
    {
        Build();
    }

    public virtual void Start()
    {
        // startCompletion is read here, so it must be assigned before Start runs, e.g. right after
        // instantiation.
        StartCoroutine(FadeIn(fadeInOutDuration, startCompletion));
    }

    public virtual void OnItemClick(int index)
    {

    }
}
