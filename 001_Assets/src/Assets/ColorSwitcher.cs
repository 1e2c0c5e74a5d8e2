/*
 * Recolors shared materials from the chosen ColorPair and swaps the skybox after each scene load.
 * SetMatchColors writes a stage's three colors into slot 0 and selects that slot. OnLevelWasLoaded
 * then calls UpdateColors to apply the pair and SetSkybox to load a sky from Resources. Recoloring
 * runs only when the GameManager on the same object is the master one, but the skybox is set
 * either way. The third color also becomes the background of the camera on every Player-tagged
 * object.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

public class ColorSwitcher : MonoBehaviour
{
	public Material _Black;
	public Material _White;
	public Material _PlayerBlack;
	public Material _PlayerWhite;
	public Material _EyelidBlack;
	public Material _EyelidWhite;
	public Material _deadMaterial;
	public Material _transpMaterial;
	public Material _swordShadeMaterial;
	public Material _PlayerBlack_Arm;
	public Material _PlayerWhite_Arm;

	public Shader matShader;

	public int curPick;

	public ColorPair[] colorPairs;

	private void OnLevelWasLoaded(int level)
	{
		UpdateColors ();
		SetSkybox ();
	}


	public void SetMatchColors(Color col1, Color col2, Color col3)
	{
		// Slot 0 is overwritten, so whatever pair was configured at index 0 is replaced; resetting
		// curPick makes UpdateColors read these colors.
		colorPairs [0]._dark = col1;
		colorPairs [0]._light = col2;
		colorPairs [0]._third = col3;
		curPick = 0;
	}

	private void SetSkybox()
	{
		GameManager GM = transform.GetComponent<GameManager>();
		//for stages other than the first one, get the skybox rendering too
		if (GM.tourStages.Count > 0 && GM.currTourIndex > 0) {
			string sceneName = Application.loadedLevelName;
			// currTourIndex is advanced right after a stage is queued, so index-1 is the stage now
			// loaded.
			int colorPickIndex = GM.tourStages [GM.currTourIndex-1].colorPickIndex;
			string skyboxPath = "Skyboxes/Sky_" + sceneName;
			// The plain per-scene sky is tried first; otherwise the stage's color index is
			// appended, e.g. index 2 gives "Skyboxes/Sky_<scene>2". If neither exists, the skybox
			// becomes null.
			if (Resources.Load(skyboxPath) == null) {
				skyboxPath += colorPickIndex.ToString();
			}
			RenderSettings.skybox = Resources.Load(skyboxPath) as Material;
		}
		
	}

	public void UpdateColors()
	{
		if(transform.GetComponent<GameManager>().isMaster)
		{
			GameManager GM = transform.GetComponent<GameManager> ();
			_White.color = colorPairs[curPick]._light;
			_Black.color = colorPairs[curPick]._dark;

			if(GM.tourStages.Count > 0)
			{
				// Players match the stage colors unless the stage is flipped; index 0 also takes
				// the swapped branch, and with no tour stages the player materials keep their
				// colors.
				if(GM.currTourIndex > 0 && !GM.tourStages[GM.currTourIndex-1].flipped)
				{
					_PlayerBlack.color = colorPairs[curPick]._dark;
					_EyelidBlack.color = colorPairs[curPick]._dark;
					_PlayerWhite.color = colorPairs[curPick]._light;
					_EyelidWhite.color = colorPairs[curPick]._light;
				}
				else
				{
					_PlayerBlack.color = colorPairs[curPick]._light;
					_EyelidBlack.color = colorPairs[curPick]._light;
					_PlayerWhite.color = colorPairs[curPick]._dark;
					_EyelidWhite.color = colorPairs[curPick]._dark;
				}
			}

			_deadMaterial.color = colorPairs[curPick]._third;

			_Black.shader = matShader;
			_White.shader = matShader;
			_PlayerBlack.shader = matShader;
			_PlayerWhite.shader = matShader;

			// Arms copy the final player colors, so this must follow the branch above.
			_PlayerBlack_Arm.color = _PlayerBlack.color;
			_PlayerWhite_Arm.color = _PlayerWhite.color;

			GameObject[] allPlayers = GameObject.FindGameObjectsWithTag("Player");
			foreach(GameObject player in allPlayers)
			{
				CharacterControllerChambara playerController = player.GetComponent<CharacterControllerChambara>();
				if(playerController != null && playerController.mainCamObj != null)
				{
					player.GetComponent<CharacterControllerChambara>().mainCamObj.GetComponent<Camera>().backgroundColor = colorPairs[curPick]._third;
				}
				else if(playerController != null)
				{
					// Without a mainCamObj, the camera is looked up under AnimationParent/Main
					// Camera instead.
					playerController.transform.Find("AnimationParent").Find("Main Camera").gameObject.GetComponent<Camera>().backgroundColor = colorPairs[curPick]._third;
				}
			}

		}
	}
}

/// <summary>
/// Serializable for the inspector and for XML under the given element names; the default third
/// color divides 0–255 channel values by 255 into Unity's 0–1 range.
/// </summary>
[System.Serializable]
[XmlRootAttribute("RootNode")]
public class ColorPair{
	[XmlElement("_dark")]
	public Color _dark = new Color(0,0,0);

	[XmlElement("_light")]
	public Color _light = Color.white;

	[XmlElement("_third")]
	public Color _third = new Color(73f/255f, 60f/255f, 90f/255f);

	public override string ToString()
	{
		return string.Format ("[ColorPair] : {0} - {1} - {2}", _dark.ToString (), _light.ToString (), _third.ToString ());
	}
}
