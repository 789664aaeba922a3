// A stand-in for the Unity engine's API, not the engine: scene loading and the UI's Text.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The whole scene is replaced by a fresh build at the next step.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }
}
