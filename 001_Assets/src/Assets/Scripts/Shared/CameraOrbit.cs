/*
 * Moves the camera between two modes. Normally it sits at its local pose under its parent.
 * StartTracking detaches it and LateUpdate eases it each frame toward a point behind the target's
 * up axis while looking at the target. StopTracking reparents it and restores the local position
 * and rotation captured in Start, so Start must run before StopTracking.
 */
using UnityEngine;

public class CameraOrbit : MonoBehaviour {

    public Transform target;
    public float targetFollowDist = 5f;
    public float xSpeed = 120f;
    public float ySpeed = 120f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    bool tracking = false;
    private Transform myParent;

    private Vector3 originalPos;
    private Quaternion originalRot;

    /// <summary>
    /// Records the parent and local pose here, because StartTracking clears the parent and
    /// StopTracking needs them back.
    /// </summary>
    void Start () {
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;

        myParent = this.transform.parent;
        originalPos = this.transform.localPosition;
        originalRot = this.transform.localRotation;
    }

    public void StartTracking()
    {
        this.transform.parent = null;
        tracking = true;
        transform.LookAt(target);
    }

    public void StopTracking()
    {
        this.transform.parent = myParent;
        tracking = false;
        this.transform.localPosition = originalPos;
        this.transform.localRotation = originalRot;
    }

    void LateUpdate()
    {
        if (tracking && target != null)
        {
            // Example: with the target at the origin, up = (0,1,0) and targetFollowDist 5, the
            // goal is (0,-5,0) plus (0,3,0), which is (0,-2,0).
            Vector3 targetOffset = target.position - target.up * targetFollowDist;
            targetOffset += new Vector3(0, 3, 0);
            this.transform.position = Vector3.Lerp(this.transform.position, targetOffset, Time.deltaTime * 15f);
            transform.LookAt(target);
        }
    }

    /// <summary>
    /// Wraps the angle by 360 once and then clamps it. For example, -370 with limits -20 and 80
    /// becomes -10 and stays -10.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
