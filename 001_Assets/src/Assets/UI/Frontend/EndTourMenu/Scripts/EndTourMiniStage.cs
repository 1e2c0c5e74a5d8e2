/*
 * Flies an object from TargetPositions[0] to TargetPositions[1] along a cubic Bezier arc that
 * rises toward height. At the same time it eases the scale to finalScale and spins about the y
 * axis at 50 degrees per second.
 */
using UnityEngine;

public class EndTourMiniStage : MonoBehaviour {
    public float currTime = 0.0f;
    public float height = 6.0f;
    public float interpSpeed = 1.5f;
    public Vector3 finalScale = new Vector3(0.25f, 0.25f, 0.25f);
    public Vector3[] TargetPositions = new Vector3[2];

	// Update is called once per frame
	void Update () {
        if (currTime <= 1.0f)
        {
            //x-coord
            float xA = TargetPositions[1].x - 3 * TargetPositions[1].x + 3 * TargetPositions[0].x - TargetPositions[0].x;
            float xB = 3 * TargetPositions[1].x - 6 * TargetPositions[0].x + 3 * TargetPositions[0].x;
            float xC = 3 * TargetPositions[0].x - 3 * TargetPositions[0].x;
            float xD = TargetPositions[0].x;

            float x = (xA * Mathf.Pow(currTime, 3)) + (xB * Mathf.Pow(currTime, 2)) + (xC * currTime) + xD;

            //Y-coord
            float yA = TargetPositions[1].y - 3 * height + 3 * (height) - TargetPositions[0].y;
            float yB = 3 * height - 6 * height + 3 * TargetPositions[0].y;
            float yC = 3 * height - 3 * TargetPositions[0].y;
            float yD = TargetPositions[0].y;


            float y = (yA * Mathf.Pow(currTime, 3)) + (yB * Mathf.Pow(currTime, 2)) + (yC * currTime) + yD;

            //Set Position
            transform.position = new Vector3(x, y, transform.position.z);

        }

        // currTime eases toward 1 without passing it, so the position keeps approaching the end
        // point.
        currTime = Mathf.Lerp(currTime, 1.0f, interpSpeed * Time.deltaTime);
        transform.localScale = Vector3.Lerp(transform.localScale, finalScale, interpSpeed * Time.deltaTime);
        transform.Rotate(new Vector3(0, -Time.deltaTime * 50, 0));
	}
}
