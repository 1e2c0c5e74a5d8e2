/*
 * Flies a feather along an assigned direction with slight random spread, spinning until it hits
 * something, then pins it against the surface and freezes it. ResetFastFeather makes a pooled
 * instance fly again: it recreates the Rigidbody removed on landing and re-enables the collider
 * and this component. direction must be set before Start or ResetFastFeather runs, since both read
 * it.
 */
using UnityEngine;

public class FastFeather : MonoBehaviour
{
    private Vector3 rand1;

    public Vector3 direction
    {
        get; set;
    }
    private bool landed = false;

    private GameObject parent;

    // Use this for initialization
    void Start()
    {
        // Each axis gets up to ±0.1125 (0.15 × 0.75), added to direction itself; the result is
        // then scaled by a speed of 15 to 25, and 5 units per second of downward velocity is
        // added.
        direction += new Vector3(Random.Range(-0.15f, 0.15f), Random.Range(-0.15f, 0.15f), Random.Range(-0.15f, 0.15f)) * 0.75f;
        GetComponent<Rigidbody>().velocity = direction * Random.Range(15.0f, 25.0f);
        GetComponent<Rigidbody>().velocity += new Vector3(0, -5, 0);

        // x and y spin in [0, 0.5) and z in [0, 1.0); Update multiplies by 30, so a frame turns up
        // to 15 degrees on x and y and 30 on z.
        rand1 = new Vector3(Random.Range(0.0f,0.5f), Random.Range(0.0f, 0.5f), Random.Range(0.0f, 0.5f)*2.0f);
    }

    public void ResetFastFeather()
    {

        direction += new Vector3(Random.Range(-0.15f, 0.15f), Random.Range(-0.15f, 0.15f), Random.Range(-0.15f, 0.15f)) * 0.75f;
        // A Rigidbody added here has gravity off, so the feather keeps the velocity set below
        // until it hits something.
        if (GetComponent<Rigidbody>() == null)
        {
            Rigidbody rb = gameObject.AddComponent<Rigidbody>();
            rb.useGravity = false;
        }

        GetComponent<Rigidbody>().velocity = direction * Random.Range(15.0f, 25.0f);
        GetComponent<Rigidbody>().velocity += new Vector3(0, -5, 0);

        rand1 = new Vector3(Random.Range(0.0f, 0.5f), Random.Range(0.0f, 0.5f), Random.Range(0.0f, 0.5f) * 2.0f);
        GetComponent<BoxCollider>().enabled = true;

        landed = false;
        gameObject.isStatic = false;
        enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!landed && !GameManager.Instance.pauseManager.paused )
        {
            transform.Rotate(rand1 * 30.0f);
        }
    }


    void OnCollisionEnter(Collision col)
    {
        if (!landed)
        {
            // The current roll is kept and reapplied around the surface normal below, so landed
            // feathers keep varied orientations.
            float rotation = transform.rotation.eulerAngles.z;

            ContactPoint contact = col.contacts[0];
            Vector3 rotation2 = -1.0f * contact.normal;
            Vector3 target = contact.point;

            transform.position = target;
            transform.rotation = Quaternion.LookRotation(rotation2);
            // The 0.035 offset along the normal sets the feather just off the surface it hit.
            transform.localPosition += contact.normal * 0.035f;
            transform.RotateAround(transform.position, contact.normal, rotation);
            // Removing the Rigidbody and collider holds the feather in place, and disabling the
            // component stops the spin in Update.
            Destroy(GetComponent<Rigidbody>());
            GetComponent<BoxCollider>().enabled = false;
            landed = true;

            gameObject.isStatic = true;
            enabled = false;
        }
    }
}
