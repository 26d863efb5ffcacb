// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders that the
// start registers with EngineHost.RegisterScene; a load happens at the end of the frame.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => EngineHost.pendingScene = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(EngineHost.scenes.First(s => s.Value.name == sceneName).Key);
        public static Scene GetActiveScene() => new Scene { buildIndex = EngineHost.active };
    }
}
