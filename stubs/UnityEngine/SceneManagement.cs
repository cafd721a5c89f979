// Stand-in for Unity's UnityEngine.SceneManagement and UnityEngine.Advertisements namespaces: the game
// names them in using directives only, so each holds one empty type. Written for this project.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
    }
}
