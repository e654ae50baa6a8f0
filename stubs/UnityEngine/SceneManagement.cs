// Stand-in for the Unity engine: scenes, built from the code that Engine.AddScene registers.
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    // Not done when returned; Engine.Frame advances it.
    public class AsyncOperation
    {
        /// <summary>
        /// Unity's AsyncOperation also has a completed event and allowSceneActivation; this stub
        /// has neither, so a scene activates as soon as it is built.
        /// </summary>
        private readonly System.Action<AsyncOperation> step;
        internal int steps;

        internal AsyncOperation(System.Action<AsyncOperation> step)
        {
            this.step = step;
            Engine.operations.Add(this);
        }

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }

        internal void Advance()
        {
            steps++;
            step(this);
            if (isDone) Engine.operations.Remove(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    internal class SceneData
    {
        internal string name;
        internal bool loaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;

        public GameObject[] GetRootGameObjects()
        {
            SceneData scene = data;
            return Engine.objects.Where(go => go.transform.parent == null && go.scene == scene).ToArray();
        }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static SceneData active, building;
        internal static SceneData dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        internal static readonly SceneData prefabs = new SceneData { name = "Prefabs" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        // Builds the scene; Single unloads the other scenes first. Awake runs before sceneLoaded.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Engine.scenes.TryGetValue(sceneName, out System.Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' is not registered");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData other in loaded.ToArray()) Unload(other);
            }
            // The scene is built at once, inside this call, whereas Unity's LoadScene finishes
            // loading only in the next frame.
            var scene = new SceneData { name = sceneName };
            SceneData outer = building;
            building = scene;
            try
            {
                build();
            }
            finally
            {
                building = outer;
            }
            scene.loaded = true;
            loaded.Add(scene);
            active ??= scene;
            foreach (GameObject root in new Scene(scene).GetRootGameObjects()) Engine.Wake(root);
            Engine.Guard(() => sceneLoaded?.Invoke(new Scene(scene), mode));
        }

        // Progress reaches 0.9 in the next frame; the scene is built, and the operation done, in the one after.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => new AsyncOperation(operation =>
        {
            if (operation.steps == 1)
            {
                operation.progress = 0.9f;
                return;
            }
            LoadScene(sceneName, mode);
            operation.progress = 1;
            operation.isDone = true;
        });

        // Unloads the scene in the next frame.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneData scene = loaded.FirstOrDefault(s => s.name == sceneName);
            if (scene == null)
            {
                Debug.LogError("Scene '" + sceneName + "' is not loaded");
                return null;
            }
            return new AsyncOperation(operation =>
            {
                Unload(scene);
                operation.progress = 1;
                operation.isDone = true;
            });
        }

        public static Scene GetActiveScene() => new Scene(active);

        public static bool SetActiveScene(Scene scene)
        {
            SceneData old = active;
            active = scene.data;
            Engine.Guard(() => activeSceneChanged?.Invoke(new Scene(old), scene));
            // This always returns true, even for a scene that is not loaded, whereas Unity's
            // SetActiveScene returns false for such a scene.
            return true;
        }

        private static void Unload(SceneData scene)
        {
            if (!loaded.Remove(scene)) return;
            foreach (GameObject root in new Scene(scene).GetRootGameObjects()) root.Kill();
            scene.loaded = false;
            Engine.Guard(() => sceneUnloaded?.Invoke(new Scene(scene)));
            if (active == scene)
            {
                active = loaded.FirstOrDefault();
                if (active != null) SetActiveScene(new Scene(active));
            }
        }

        internal static void Clear()
        {
            loaded.Clear();
            active = building = null;
            dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad", loaded = true };
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
