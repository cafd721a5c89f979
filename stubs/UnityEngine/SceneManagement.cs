// Stand-in for Unity's UnityEngine.SceneManagement and UnityEngine.Advertisements namespaces: the game
// names them in using directives only, so each holds one small type. Written for this project.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene of that name from the build list at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Application.LoadLevel(sceneName);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>Unity Ads do not run here.</summary>
        public static bool isSupported
        {
            get { return false; }
        }
    }
}
