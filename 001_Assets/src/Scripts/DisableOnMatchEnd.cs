/*
 * At start, adds this GameObject to the toDisable list of the PlayReplay on the object tagged
 * ReplayCamera, when such an object exists.
 */
using UnityEngine;

public class DisableOnMatchEnd : MonoBehaviour
{
    PlayReplay replayCamera;
	// Use this for initialization
	void Start () {
        GameObject replayObj = GameObject.FindGameObjectWithTag("ReplayCamera");
        if (replayObj != null)
        {
            replayCamera = replayObj.GetComponent<PlayReplay>();
            replayCamera.toDisable.Add(gameObject);
        }
    }
}
