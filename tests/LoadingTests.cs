/*
 * Drives scene switching through a loading screen on a scripted engine. The constructor registers
 * three scene factories and opens Start. Each test then asks LoadingSceneManager to load a scene
 * and steps frames until the loading canvas is gone. The Loading factory stores its
 * LoadingController in a field, so the tests can read the label, slider, particles and renderer it
 * was wired with.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoadingTests : EngineTest
{
    private LoadingController loading;

    public LoadingTests()
    {
        Engine.AddScene("Start", () => new GameObject("StartRoot"));
        Engine.AddScene("Concert", () => new GameObject("Stage"));
        // This factory runs anew each time the Loading scene loads, so the loading field always
        // points at the controller of the latest loading screen. Its fields are set by name with
        // short durations, which keep the whole switch well under the 5 s limit checked in the
        // loop below.
        Engine.AddScene("Loading", () =>
        {
            GameObject canvas = Make("Canvas", null, "Canvas", typeof(LoadingController), typeof(Slider), typeof(Text), typeof(ParticleSystem), typeof(CanvasRenderer));
            loading = canvas.GetComponent<LoadingController>();
            Engine.Set(loading, "transitionDuration", 0.1f);
            Engine.Set(loading, "fadeDuration", 0.2f);
            Engine.Set(loading, "fadePrecision", 0.05f);
            Engine.Set(loading, "progressBar", canvas.GetComponent<Slider>());
            Engine.Set(loading, "label", canvas.GetComponent<Text>());
            Engine.Set(loading, "particles", new List<ParticleSystem> { canvas.GetComponent<ParticleSystem>() });
            Engine.Set(loading, "canvasRenderers", new List<CanvasRenderer> { canvas.GetComponent<CanvasRenderer>() });
        });
        SceneManager.LoadScene("Start");
    }

    [Fact]
    public void LoadSceneSwitchesThroughTheLoadingScreen()
    {
        LoadingSceneManager.Instance.LoadScene("Concert");
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        ParticleSystem particles = loading.GetComponent<ParticleSystem>();
        CanvasRenderer canvas = loading.GetComponent<CanvasRenderer>();
        Text label = loading.GetComponent<Text>();
        Slider progress = loading.GetComponent<Slider>();
        Assert.True(particles.isPlaying);

        float highestAlpha = 0;
        // The canvas vanishes once the switch ends. The unscaled-time check makes a switch that
        // never ends fail past 5 s instead of looping forever.
        while (GameObject.Find("/Canvas") != null)
        {
            Engine.Frame();
            highestAlpha = Mathf.Max(highestAlpha, canvas.GetAlpha());
            Assert.True(Time.unscaledTime < 5);
        }

        Assert.Equal("Concert", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("/Stage"));
        Assert.Null(GameObject.Find("/StartRoot"));
        Assert.NotNull(GameObject.Find("/LoadingSceneManager"));
        Assert.Equal("100 %", label.text);
        Assert.Equal(1, progress.value);
        // The canvas alpha must reach full opacity at some frame and be back at zero at the end,
        // so both the fade-in and the fade-out happened.
        Assert.Equal(1, highestAlpha);
        Assert.Equal(0, canvas.GetAlpha());
        Assert.False(particles.isPlaying);
    }

    [Fact]
    public void ALoadSceneDuringTheSwitchIsIgnored()
    {
        LoadingSceneManager.Instance.LoadScene("Concert");
        Engine.Run(0.2f);
        // This request is sent 0.2 s into the switch, while the loading screen is still up; the
        // asserts that follow show it had no effect.
        LoadingSceneManager.Instance.LoadScene("Start");
        Engine.Run(2);
        Assert.Equal("Concert", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("/Canvas"));

        // Once the switch is over, the same request is honoured.
        LoadingSceneManager.Instance.LoadScene("Start");
        Engine.Run(2);
        Assert.Equal("Start", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("/Stage"));
    }
}
