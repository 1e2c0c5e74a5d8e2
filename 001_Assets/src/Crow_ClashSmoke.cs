/*
 * Animates a smoke puff that spins and shrinks at its own random rates and destroys itself once
 * any scale axis reaches zero. With smackSmoke off it sinks in world space; with it on, it drifts
 * in its parent's local space at the smackSmokeY and smackSmokeZ speeds set from outside.
 */
using UnityEngine;

public class ClashSmoke : MonoBehaviour 
{

    public bool smackSmoke;

    public float smackSmokeY;
    public float smackSmokeZ;

    float rand1;
    float rand2;
    float rand3;
    float rand4;
    float rand5;
    float rand6;
    float rand7;

	// Use this for initialization
	void Start ()
    {
        // Each rate is drawn from [0.5, 1.0), so spin is at most about one degree per second per
        // axis, and a puff at unit scale shrinks away in one to two seconds.
        rand1 = Random.Range(0.5f, 1.0f);
        rand2 = Random.Range(0.5f, 1.0f);
        rand3 = Random.Range(0.5f, 1.0f);
        rand4 = Random.Range(0.5f, 1.0f);
        rand5 = Random.Range(0.5f, 1.0f);
        rand6 = Random.Range(0.5f, 1.0f);
        rand7 = Random.Range(0.5f, 1.0f);
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (!smackSmoke)
        {
            transform.rotation *= Quaternion.Euler(rand1 * Time.deltaTime, rand2 * Time.deltaTime, rand3 * Time.deltaTime);
            transform.position -= new Vector3(0, Time.deltaTime * rand4, 0);
            transform.localScale -= new Vector3(rand5* Time.deltaTime, rand6 * Time.deltaTime, rand7 * Time.deltaTime);

            // The first axis to reach zero ends the puff, so a non-uniform shrink never leaves a
            // flattened or inverted puff alive.
            if (transform.localScale.x <= 0 || transform.localScale.y <= 0 || transform.localScale.z <= 0)
                Destroy(gameObject);
        }
        if (smackSmoke)
        {
            transform.rotation *= Quaternion.Euler(rand1 * Time.deltaTime, rand2 * Time.deltaTime, rand3 * Time.deltaTime);
            // Uses localPosition, so the drift follows the parent's orientation; the speeds are
            // multiplied by deltaTime and so are in units per second.
            transform.localPosition += new Vector3(0, smackSmokeY * Time.deltaTime, smackSmokeZ*Time.deltaTime);
            transform.localScale -= new Vector3(rand5 * Time.deltaTime, rand6 * Time.deltaTime, rand7 * Time.deltaTime);

            if (transform.localScale.x <= 0 || transform.localScale.y <= 0 || transform.localScale.z <= 0)
                Destroy(gameObject);
        }
    }
}
