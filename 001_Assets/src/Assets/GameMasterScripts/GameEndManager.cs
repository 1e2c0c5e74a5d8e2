/*
 * Runs the ending scene. When checkEnding is set, Start resets the shared materials to pure black
 * and white and flags every Player as ending. Once meshesColored passes 12, it waits two seconds
 * and sends the master GameManager back to the title screen with the tour turned off.
 */
using UnityEngine;

public class GameEndManagerScript : MonoBehaviour 
{
	
	public GameObject[] possibleMeshes;
	public GameObject[] characters;
	private GameManager GM;
	public Camera[] cams;
	public int meshesColored;
	public bool checkEnding = false;

	private static GameEndManagerScript instance = null;
	public static GameEndManagerScript Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		GM = GameManager.Instance;
		instance = this;
	}

	void Start()
	{
		if(checkEnding)
		{
			GM.GetComponent<ColorSwitcher>()._Black.color = Color.black;
			GM.GetComponent<ColorSwitcher>()._White.color = Color.white;
			GM.GetComponent<ColorSwitcher>()._EyelidBlack.color = Color.black;
			GM.GetComponent<ColorSwitcher>()._EyelidWhite.color = Color.white;
			GM.GetComponent<ColorSwitcher>()._PlayerBlack.color = Color.black;
			GM.GetComponent<ColorSwitcher>()._PlayerWhite.color = Color.white;

			characters = GameObject.FindGameObjectsWithTag("Player");
			foreach(GameObject cc in characters)
			{
				cc.GetComponent<CharacterControllerChambara>().isEnding = true;
			}
		}
	}

	void Update()
	{
		// Fires at 13 or more; disabling the component stops Update, so the sequence starts only
		// once.
		if(meshesColored > 12)
		{
			StartCoroutine("InitEndSequence");
			enabled = false;
		}
	}

	void OnDestroy()
	{
		// Clears the static so Instance does not hand out a destroyed object after a scene change.
		instance = null;
	}

	void InitEndSequence()
	{
		Invoke("Restart", 2f);
	}

	void Restart()
	{
		// With isTour false, LoadStage loads queuedLevel directly instead of advancing a tour.
		GM.isTour = false;
		GM.queuedLevel = "TitleScreen_Super";
		GM.LoadStage();
	}
}
