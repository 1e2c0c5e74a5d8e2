/*
 * Makes a scarecrow hop continuously. In FixedUpdate it waits warmupTime (1 s) and adds an
 * upward-and-forward velocity kick. Once it is back on the ground, it checks for a wall ahead and
 * turns 90 degrees toward the side with more room before starting the next wait.
 */
using UnityEngine;

public class HopperScarecrow : MonoBehaviour {
    float jumpWarmUpTimer = 0f;
    bool jumpWarmUp = true;
    float warmupTime = 1;
    float checkDistance = 2;
    float distToGround = 3.02f;
    int randNum = 0;

    void FixedUpdate()
    {
        if (jumpWarmUp)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the wait is counted in
            // physics ticks.
            jumpWarmUpTimer += Time.deltaTime;
            if (jumpWarmUpTimer > warmupTime)
            {
                jumpWarmUp = false;
                Jump();
            }
        }
        else if (IsGrounded())
        {
            CheckForward();
            jumpWarmUp = true;
            jumpWarmUpTimer = 0;
        }
    }

    void CheckForward()
    {
        if (Physics.Raycast(transform.position, transform.forward, checkDistance))
        {
            RaycastHit hit;
            Physics.Raycast(transform.position, transform.right, out hit);
            RaycastHit hit2;
            Physics.Raycast(transform.position, -transform.right, out hit2);
            // Turns toward the side whose ray hit farther; +90 about y is a right turn.
            if (hit.distance > hit2.distance)
            {
                transform.Rotate(0, 90, 0);
            }
            else
            {
                transform.Rotate(0, -90, 0);
            }
        }
    }

    void Jump()
    {
        // The kick is 10 upward plus 3 along forward, added to the current velocity.
        GetComponent<Rigidbody>().velocity += new Vector3(0, 10, 0) + 3 * gameObject.transform.forward;
    }

    bool IsGrounded()
    {
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f);
    }
}
