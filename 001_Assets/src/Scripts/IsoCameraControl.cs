/*
 * Turns the object about its own y axis while Z (positive) or X (negative) is held: 10 degrees per
 * second, or 60 with LeftShift. Pressing 8 prints the current yaw.
 */
using UnityEngine;

public class IsoCameraControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKey(KeyCode.Z))
        {
            // Shift is checked separately in each branch. Holding Z and X together makes their
            // rotations cancel.
            if (!Input.GetKey(KeyCode.LeftShift))
            {
                transform.Rotate(new Vector3(0, Time.deltaTime * 10, 0));
            }
            if (Input.GetKey(KeyCode.LeftShift))
            {
                transform.Rotate(new Vector3(0, Time.deltaTime * 60, 0));
            }



        }
        if (Input.GetKey(KeyCode.X))
        {
            if (!Input.GetKey(KeyCode.LeftShift))
            {
                transform.Rotate(new Vector3(0, Time.deltaTime * -10, 0));
            }
            if (Input.GetKey(KeyCode.LeftShift))
            {
                transform.Rotate(new Vector3(0, Time.deltaTime * -60, 0));
            }

        }


        if (Input.GetKeyDown(KeyCode.Alpha8)) {
            print(transform.rotation.eulerAngles.y);
        
        }
	}
}
