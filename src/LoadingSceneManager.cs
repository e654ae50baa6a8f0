using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches scenes through an additively loaded loading scene. The loading scene becomes active and
/// fades in, the old scene unloads, the new one loads, then the loading screen fades out and
/// unloads.
/// </summary>
public class LoadingSceneManager : Singleton<LoadingSceneManager>
{




    private static string cameraTag = "MainCamera";
    private static string canvasTag = "Canvas";
    private static string loadingSceneName = "Loading";
    /// <summary>
    /// Unity reports load progress only up to 0.9 before the activation step, so reaching 0.9 is
    /// treated as loaded.
    /// </summary>
    private static float LOAD_READY_PERCENTAGE = 0.9f;


    private bool isLoading = false;
    private LoadingController controller;
    private AsyncOperation asyncOperation;

    private string sceneToLoadName = string.Empty;
    private string sceneToUnloadName = string.Empty;

    private float transitionDuration;
    private float fadeDuration;
    private float fadePrecision;




    /// <summary>
    /// Handlers are registered once here and stay subscribed for the lifetime of the instance.
    /// </summary>
    protected LoadingSceneManager()
    {
        // register custom functions for scenes management
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
        SceneManager.activeSceneChanged += OnActiveSceneChanged;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
        SceneManager.activeSceneChanged -= OnActiveSceneChanged;
    }




    public void LoadScene(string sceneName)
    {
        // Calls made during a transition are ignored. isLoading resets only when the loading scene
        // unloads.
        if (isLoading == false)
        {
            isLoading = true;

            // hook scene to load
            sceneToLoadName = sceneName;

            // store current scene
            sceneToUnloadName = SceneManager.GetActiveScene().name;

            // load loading scene additively
            SceneManager.LoadScene(loadingSceneName, LoadSceneMode.Additive);
        }
    }




    private IEnumerator ShowNewScene(string sceneName)
    {
        // wait a little bit before fadein
        yield return new WaitForSecondsRealtime(transitionDuration);

        // fade in loading screen
        yield return FadeIn(fadeDuration, fadePrecision);

        // unload current scene & load new one
        yield return LoadNewScene(sceneToLoadName);
    }




    private IEnumerator FadeIn(float duration, float step)
    {
        float current = 0.0f;
        float start = Time.unscaledTime;

        // Uses unscaled time so the fade runs while Time.timeScale is 0. The last pass clamps
        // alpha to exactly 1.
        while (current <= duration)
        {
            yield return new WaitForSecondsRealtime(step);

            current = Time.unscaledTime - start;

            controller.SetCanvasAlpha(Mathf.Clamp01(current / duration));
        }
    }

    private IEnumerator FadeOut(float duration, float step)
    {
        float current = 0.0f;
        float start = Time.unscaledTime;

        while (current <= duration)
        {
            yield return new WaitForSecondsRealtime(step);

            current = Time.unscaledTime - start;

            controller.SetCanvasAlpha(Mathf.Clamp01(1.0f - (current / duration)));
        }
    }




    private IEnumerator LoadNewScene(string sceneName)
    {
        // unload current scene
        AsyncOperation operation = SceneManager.UnloadSceneAsync(sceneToUnloadName);

        // wait till current scene is not unloaded
        while (operation.isDone == false)
        {
            yield return null;
        }

        // load new scene additively
        asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        // wait till new scene is not loaded
        while (asyncOperation.isDone == false)
        {
            // notify on progress
            if (controller != null)
            {
                controller.SetProgress(asyncOperation.progress);
            }

            // new scene is almost loaded, should proceed with fadeOut & unload of controller
            if (asyncOperation.progress >= LOAD_READY_PERCENTAGE)
            {
                // be sure progress reach max = 100%
                if (controller != null)
                {
                    controller.SetProgress(1.0f);
                }

                // fade out loading screen
                yield return FadeOut(fadeDuration, fadePrecision);

                // stop play particles
                if (controller != null)
                {
                    controller.SetPlayParticles(false);
                }

                // wait a little bit before unloading
                yield return new WaitForSecondsRealtime(transitionDuration);

                // Unloading the loading scene fires OnSceneUnloaded, which resets state and allows
                // the next LoadScene.
                SceneManager.UnloadSceneAsync(loadingSceneName);
            }

            yield return null;
        }

    }




    /// <summary>
    /// For the loading scene, take the LoadingController on a root object tagged "Canvas" and copy
    /// its timings before the scene is made active.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // if loading scene is to load
        if (scene.name == loadingSceneName)
        {
            // iterate on root GO of the scene's hierarchy
            foreach (GameObject go in scene.GetRootGameObjects())
            {
                // retrieve loading canvas
                if (go.tag == canvasTag)
                {
                    LoadingController loadingController = go.GetComponent<LoadingController>();

                    // if exists in loading scene & bind values to animation method
                    if (loadingController != null)
                    {
                        controller = loadingController;

                        transitionDuration = loadingController.GetTransitionDuration();
                        fadeDuration = loadingController.GetFadeDuration();
                        fadePrecision = loadingController.GetFadePrecision();
                    }
                }
            }

            // activate the loading scene
            SceneManager.SetActiveScene(scene);
        }

        // if new scene is to load
        if (scene.name == sceneToLoadName)
        {
            SceneManager.SetActiveScene(scene);
        }
    }

    private void OnSceneUnloaded(Scene scene)
    {
        if (scene.name == sceneToUnloadName)
        {
            sceneToUnloadName = string.Empty;
        }

        if (scene.name == loadingSceneName)
        {
            // Cleared so that a later additive load of the same scene name is not made active by
            // OnSceneLoaded.
            sceneToLoadName = string.Empty;

            // clear current controller reference
            controller = null;
            isLoading = false;
            transitionDuration = 0.0f;
            fadeDuration = 0.0f;
            fadePrecision = 0.0f;
        }
    }

    private void OnActiveSceneChanged(Scene oldScene, Scene newScene)
    {
        // The transition starts only when the loading scene becomes active with a controller.
        // Without one, nothing is started.
        if (newScene.name == loadingSceneName)
        {
            if (controller != null)
            {
                controller.SetPlayParticles(true);

                StartCoroutine(ShowNewScene(sceneToLoadName));
            }
        }
    }
}
