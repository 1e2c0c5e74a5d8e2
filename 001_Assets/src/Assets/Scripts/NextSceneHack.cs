using UnityEngine;

public class NextSceneHack : MonoBehaviour {

	// Use this for initialization
    void Start () {
        // This throws if no active object named SnarePivot exists at Start.
        var snare = GameObject.Find("SnarePivot");
        snare.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.GetKeyDown(KeyCode.Alpha9))
        {
            Application.LoadLevel("START_GAME_HERE");
        }
	}
}
