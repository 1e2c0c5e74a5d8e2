/*
 * Sits on a slow feather's child model, sticks the feather to the first surface it hits and sets
 * the parent FeatherScript's isActive to false so it stops drifting. ResetFeatherCollision
 * restores the Rigidbody, collider and this component for reuse from the pool.
 */
using UnityEngine;

public class FeatherCollision : MonoBehaviour
{

    private bool landed = false;

    private GameObject parent;

    void OnCollisionEnter(Collision col)
    {
        if (!landed)
        {
            // The parent's yaw is reused as the roll around the surface normal, so landed feathers
            // keep the random heading ResetFeather gave them.
            float rotation = transform.parent.rotation.eulerAngles.y;
            parent = transform.parent.gameObject;
            parent.GetComponent <FeatherScript>().isActive = false;

            ContactPoint contact = col.contacts[0];
            Vector3 rotation2 = -1.0f * contact.normal;
            Vector3 target = contact.point;

            transform.position = target;
            transform.rotation = Quaternion.LookRotation(rotation2);
            // The 0.025 offset along the normal keeps the feather just off the surface.
            transform.localPosition += contact.normal * 0.025f;
            transform.RotateAround(transform.position, contact.normal, rotation);
            Destroy(GetComponent<Rigidbody>());
            GetComponent<BoxCollider>().enabled = false;
            gameObject.isStatic = true;
            landed = true;
            enabled = false;
        }
    }

    public void ResetFeatherCollision()
    {

        if (GetComponent<Rigidbody>() == null)
        {
            Rigidbody rb = gameObject.AddComponent<Rigidbody>();
            rb.useGravity = false;
        }
        GetComponent<BoxCollider>().enabled = true;
        gameObject.isStatic = false;
        landed = false;
        enabled = true;
    }
}
