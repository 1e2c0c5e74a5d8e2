using UnityEngine;

public class CameraRotate : MonoBehaviour {
    /// <summary>
    /// Yaw speed in degrees per second; the sign picks the direction of spin.
    /// </summary>
    public float degreesPerSecond = -5f;

	// Update is called once per frame
	void Update () {
        transform.Rotate(0, degreesPerSecond * Time.deltaTime, 0);
	}
}
