using UnityEngine;

/// <summary>
/// A scene's loading screen: registers itself with the GameManager, which then loads the next
/// scene through it. The next scene loads in the background, the loading animation shows, and
/// the scene is switched to once activation is allowed.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	[SerializeField]
	GameObject loadingAnimation;

	string nextScene;
	AsyncOperation loading;

	void Start()
	{
		GameManager.Instance.SetSceneLoader(this);
	}

	/// <summary>
	/// Starts loading sceneName in the background, without switching to it yet.
	/// </summary>
	public void SetNextScene(string sceneName)
	{
		nextScene = sceneName;
		loading = Application.LoadLevelAsync(nextScene);
		loading.allowSceneActivation = false;
	}

	/// <summary>
	/// Shows the loading animation.
	/// </summary>
	public void ShowLoadingAnim()
	{
		loadingAnimation.SetActive(true);
	}

	/// <summary>
	/// Lets the loaded scene replace this one as soon as it is ready.
	/// </summary>
	public void AllowActivation()
	{
		loading.allowSceneActivation = true;
	}
}
