/*
 * Loading spinner. When GameManager reports that loading is allowed, it shows its Image and
 * rotates every frame. After testWaitTime it loads build index 11 asynchronously.
 * ForceLoadNewScene starts the same load without waiting for that flag.
 */
using UnityEngine;
using System.Collections;

public class Loader : MonoBehaviour {
	public float rotSpeed;
	int sceneNumber = 11;
	bool loadScene = false;
	private GameManager GM;
	public float testWaitTime;
	private ControllerManager CM;

	// Use this for initialization
	void Start () {
		GM = GameObject.Find("GameManager").GetComponent<GameManager>();
		CM = GM.CM;
	}

	public void ForceLoadNewScene()
	{
		loadScene = true;
		StartCoroutine(LoadNewScene());
	}
	
	// Update is called once per frame
	void Update () {
		if(GM.GetCanLoad() && !loadScene)
		{
			GetComponent<UnityEngine.UI.Image>().enabled = true;
			// Set before starting so the coroutine launches once.
			loadScene = true;
			StartCoroutine(LoadNewScene());
		}

		if(loadScene)
		{
			// Not scaled by deltaTime, so spin speed follows the frame rate.
			transform.Rotate (transform.forward * rotSpeed);
		}
	}

	IEnumerator LoadNewScene()
	{
		yield return new WaitForSeconds(testWaitTime);

		AsyncOperation asynchOp = Application.LoadLevelAsync(sceneNumber);
		while(!asynchOp.isDone)
		{
			yield return null;
		}
	}
}
