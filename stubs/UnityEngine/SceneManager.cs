// Stand-in for the Unity engine: scene loading, carried out by Engine when the frame ends.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    /// <summary>Carried out when the frame ends; a second call in the same frame replaces the first.</summary>
    public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    public static void LoadScene(string sceneName) => LoadScene(Engine.SceneIndex(sceneName));
}
