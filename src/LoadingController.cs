/*
 * Holds the look and timing settings of a loading screen and applies them. Canvas alpha goes to
 * every listed CanvasRenderer, the particle flag starts or stops every listed ParticleSystem, and
 * a 0..1 progress value drives a slider and a percentage label. The durations are only read back
 * through getters, which LoadingSceneManager calls once it finds this component on the loading
 * scene's root object tagged Canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour
{


    [Header("")]
    [SerializeField]
    private bool playParticles;
    [SerializeField]
    private float canvasAlpha;

    [Header("Animation settings")]
    [SerializeField]
    private float transitionDuration;
    [SerializeField]
    private float fadeDuration;
    [SerializeField]
    private float fadePrecision;

    [Header("UI Components")]
    [SerializeField]
    private Slider progressBar;
    [SerializeField]
    private Text label;
    [SerializeField]
    private List<ParticleSystem> particles;
    [SerializeField]
    private List<CanvasRenderer> canvasRenderers;


    /// <summary>
    /// Starts hidden and silent so nothing shows before the fade-in. The slider range is fixed to
    /// 0..1 so SetProgress can take load fractions directly.
    /// </summary>
    private void Awake()
    {
        SetCanvasAlpha(0.0f);
        SetPlayParticles(false);

        if (progressBar != null)
        {
            progressBar.minValue = 0.0f;
            progressBar.maxValue = 1.0f;
        }
    }


    public void SetPlayParticles(bool value)
    {
        playParticles = value;
        PlayParticlesChanged();
    }

    /// <summary>
    /// Re-applies the stored flag without changing it; an empty list does nothing.
    /// </summary>
    public void PlayParticlesChanged()
    {
        if (playParticles)
        {
            foreach (ParticleSystem par in particles)
            {
                par.Play();
            }
        }
        else
        {
            foreach (ParticleSystem par in particles)
            {
                par.Stop();
            }
        }
    }


    public void SetCanvasAlpha(float value)
    {
        canvasAlpha = value;
        CanvasAlphaChanged();
    }

    public void CanvasAlphaChanged()
    {
        foreach (CanvasRenderer canv in canvasRenderers)
        {
            canv.SetAlpha(canvasAlpha);
        }
    }


    public void SetProgress(float value)
    {
        if (progressBar != null)
        {
            progressBar.value = value;
        }

        if (label != null)
        {
            // Scales the fraction to a rounded percentage, e.g. 0.456 becomes "46 %" and 0.9
            // becomes "90 %".
            label.text = (value * 100).ToString("0") + " %";
        }
    }


    public float GetTransitionDuration()
    {
        return transitionDuration;
    }


    public float GetFadeDuration()
    {
        return fadeDuration;
    }


    public float GetFadePrecision()
    {
        return fadePrecision;
    }

}
