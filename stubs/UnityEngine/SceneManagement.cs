// Stand-in for UnityEngine.SceneManagement: a load destroys what DontDestroyOnLoad does not keep and
// builds the scene again through the start's scene builder (Engine.SceneBuilder).
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active, loading;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => loading.isLoaded ? loading : active;

        /// <summary>Like Unity, the load happens at the end of the current frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            bool done = false;
            op.done = () => done;
            Engine.afterFrame = () => { Load(sceneName, mode); done = true; };
            return op;
        }

        /// <summary>
        /// Destroys the scene's root objects at once and returns a plain operation, whereas Unity
        /// unloads over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            foreach (var root in Engine.roots.ToArray())
                if (root.sceneOf.name == sceneName && !root.isAsset && !root.keptOnLoad) Object.DestroyImmediate(root);
            return new AsyncOperation();
        }

        internal static void Load(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var root in Engine.roots.ToArray())
                    if (!root.isAsset && !root.keptOnLoad) Object.DestroyImmediate(root);
            var scene = new Scene { name = sceneName, isLoaded = true };
            loading = scene;
            try { Engine.BuildScene(sceneName); }
            finally { loading = default; }
            if (mode == LoadSceneMode.Single) active = scene;
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void ResetScenes()
        {
            active = loading = default;
            sceneLoaded = null;
        }
    }
}
