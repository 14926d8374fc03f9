// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by the host (StandIn.Scenes).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => StandIn.Scenes.Load(sceneBuildIndex);
	}
}
