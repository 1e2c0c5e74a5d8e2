/*
 * Spawns a feather missile two units above the player, parented to weaponCam, and allows at most
 * one throw per 1.5 seconds through throwPressed and a coroutine.
 */
using UnityEngine;
using System.Collections;

public class GameEndPlayerScript : MonoBehaviour 
{
    public GameObject featherMissile_PRF;

    GameObject liveMissile;
    
    public Transform weaponCam;

    public bool throwPressed;

    public GameObject CCC;

	void Start ()
    {
        CCC = gameObject;
	}

    void Update()
    {

    }

    public void StartThrow()
    {
        if (!throwPressed)
        {
            throwPressed = true;
            liveMissile = (GameObject)Instantiate(featherMissile_PRF, transform.position + new Vector3(0, 2, 0), transform.rotation);
            // With worldPositionStays false, the spawn position and rotation are read as local to
            // weaponCam.
            liveMissile.transform.SetParent(weaponCam, false);
            // The coroutine is started by name, so its name must stay "wait".
            StartCoroutine("wait");
        }
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(1.5f);
        throwPressed = false;
    }
}
