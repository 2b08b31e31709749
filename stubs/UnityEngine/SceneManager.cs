// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager (LoadScene, as
// Application.LoadLevel).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Application.LoadLevel(sceneName);
		}
	}
}
