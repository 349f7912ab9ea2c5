// Stand-in for Unity's SceneManager: scenes are builders that the host registers (Engine.RegisterScene).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal Action onComplete;
        public bool isDone { get; private set; }
        internal bool held;
        public float progress { get { return isDone ? 1f : held ? 0.9f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            if (onComplete != null) onComplete();
            isDone = true;
            if (completed != null) completed(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get { return Engine.sceneOrder.IndexOf(name); } }
        public bool isLoaded { get { return name == Engine.activeScene; } }
        public bool IsValid() { return !string.IsNullOrEmpty(name); }
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings { get { return Engine.sceneOrder.Count; } }
        /// <summary>
        /// Always 1, since this stub keeps only one scene loaded.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static Scene GetSceneByBuildIndex(int index) { return new Scene { name = index >= 0 && index < Engine.sceneOrder.Count ? Engine.sceneOrder[index] : null }; }
        static string NameOf(int index) { return index >= 0 && index < Engine.sceneOrder.Count ? Engine.sceneOrder[index] : "#" + index; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }
        /// <summary>
        /// The mode is ignored, so Additive also replaces the active scene, unlike Unity, which
        /// loads it alongside.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { onComplete = () => Engine.LoadSceneNow(sceneName) };
            Engine.pendingOps.Add(op);
            return op;
        }
        internal static void Loaded(string name) { if (sceneLoaded != null) sceneLoaded(new Scene { name = name }, LoadSceneMode.Single); }
    }
}
