/*
 * Spins a camera rig around its pivot every frame and pulls its first child in when an
 * Obstacle-layer collider blocks the line from pivot to child. camPosition chooses the spin: 0, 2
 * and any other value turn +200 degrees per second about y, 1 and 3 turn -200, and 4 turns about
 * x.
 */
using UnityEngine;

public class BulletCamRotate : MonoBehaviour {
    public int camPosition = 0;
    float CameraDistance;
    // Use this for initialization
    void Start () {

        // The starting pivot-to-child distance becomes the ray length, so only obstacles between
        // pivot and camera count.
        CameraDistance = Vector3.Distance(transform.GetChild(0).position, transform.position);
	
	}
	
	// Update is called once per frame
	void Update () {

        switch (camPosition)
        {
            case 0:
                transform.Rotate(0, 200 * Time.deltaTime, 0);
                break;
            case 1:
                transform.Rotate(0, -200 * Time.deltaTime, 0);
                break;

            case 2:
                transform.Rotate(0, 200 * Time.deltaTime, 0);
                break;

            case 3:
                transform.Rotate(0, -200 * Time.deltaTime, 0);
                break;
            case 4:
                transform.Rotate(200 * Time.deltaTime, 0, 0);
                break;
            default:
                transform.Rotate(0, 200 * Time.deltaTime, 0);
                break;
        }
        //camera obstruction fix
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.GetChild(0).position - transform.position, out hit, CameraDistance, 1 << LayerMask.NameToLayer("Obstacle")))
        {
            // Puts the child 90% of the way to the hit point. A hit 10 units out places it 9 out,
            // just in front of the obstacle.
            Vector3 newPos = transform.position + (.9f) * (hit.point - transform.position);
            transform.GetChild(0).position = newPos;
        }

    }
}
