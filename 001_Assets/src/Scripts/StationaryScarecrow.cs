/*
 * Keeps a scarecrow upright like a weighted toy. Start lowers its centre of mass to 2 below the
 * pivot. Every physics step then applies a unit upward force at a point 5 above the pivot, which
 * pulls it back when tilted.
 */
using UnityEngine;

public class StationaryScarecrow : MonoBehaviour
{
    private float force = 1.0f;
    private float offset = 5.0f;
    // Use this for initialization
    void Start()
    {

        GetComponent<Rigidbody>().centerOfMass = new Vector3(0, -2, 0);
    }

    void FixedUpdate()
    {
        Vector3 forcePosition = transform.TransformPoint(offset * Vector3.up);
        GetComponent<Rigidbody>().AddForceAtPosition(force * Vector3.up, forcePosition);
    }
}
