// Stand-in for UnityEngine.SceneManagement: scene loading by name on the frame loop. No scene
// files exist, so a load only changes the active scene's name and raises sceneLoaded; no objects
// are loaded or unloaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        private readonly string sceneName;

        internal Scene(string name) => sceneName = name;

        public string name => sceneName ?? "";
    }

    public static class SceneManager
    {
        private static Scene activeScene = new Scene("");

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The scene named by the last completed load; an unnamed scene before any load.</summary>
        public static Scene GetActiveScene() => activeScene;

        /// <summary>
        /// Completes on the next frame: the named scene becomes the active one, sceneLoaded is raised,
        /// then the operation is done.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            int requestedFrame = Time.frameCount;
            EngineLoop.AddTicker(() =>
            {
                if (Time.frameCount <= requestedFrame)
                    return true;
                var scene = new Scene(sceneName);
                if (mode == LoadSceneMode.Single)
                    activeScene = scene;
                sceneLoaded?.Invoke(scene, mode);
                operation.isDone = true;
                return false;
            });
            return operation;
        }

        /// <summary>Back to the unnamed scene with no listeners; for the host's reset between runs.</summary>
        internal static void Reset()
        {
            activeScene = new Scene("");
            sceneLoaded = null;
        }
    }
}
