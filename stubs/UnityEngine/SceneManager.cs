// Stand-in for UnityEngine.SceneManagement: src imports it, and there is only one scene (Unity can't be had here).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
