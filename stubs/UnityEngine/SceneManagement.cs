// Stand-in for the game engine's scene loading (UnityEngine.SceneManagement) and AsyncOperation: scenes are the build actions registered with EngineHost.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(World.activeScene);
        }

        /// <summary>
        /// Asked during a frame, the load happens at that frame's end; otherwise at once.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            World.LoadScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return World.LoadSceneAsync(sceneName);
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// A scene load in progress: progress rises over a few frames to 0.9 and holds there until
    /// allowSceneActivation is true; the scene then loads at the end of a frame.
    /// </summary>
    public class AsyncOperation
    {
        internal readonly string sceneName;
        internal float progressValue;

        internal AsyncOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }

        public float progress
        {
            get { return progressValue; }
        }

        public bool allowSceneActivation { get; set; }
    }
}
