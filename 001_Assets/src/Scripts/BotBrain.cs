/*
 * Drives a bot that spawns at a random scarecrow spawn point tagged for its colorSide, then hops
 * between those spawn points while scanning ahead with a jittered ray. State 1 picks a destination
 * through MoveToSpot. State 2 hops toward it with a warm-up delay and turns away from walls. State
 * 3 faces the target and climbs or pushes forward. State 4 starts on any frame the ray hits a
 * Player: it tints the model red, enables KillTrigger and accelerates at the target. When the
 * BotAttack on KillTrigger reports a kill, the bot respawns and its color is restored.
 */
using UnityEngine;

public class BotBrain : MonoBehaviour {

    GameObject[] crows;
    int rand;
    public int State;
    Transform LerpTo;

    float jumpWarmUpTimer = 0f;
    bool jumpWarmUp = true;
    float warmupTime = .5f;
    float checkDistance = 2;
    float distToGround = 3.02f;
    int randNum=0;
    public GameObject KillTrigger;
    public GameObject Model;
    Color ogColor;
    public int colorSide = 1;

	// Use this for initialization
	void Start () {
        // The tag is built from colorSide, so colorSide 1 looks up "ScareCrowSpawn1". If no object
        // has that tag, crows is empty and crows[rand] throws.
        crows = GameObject.FindGameObjectsWithTag("ScareCrowSpawn" + colorSide + "");
        rand = Random.Range(0, crows.Length);
        GameObject temp = crows[rand];
        transform.position = temp.transform.position;
        State = 1;
        // Kept so the red attack tint can be undone after a strike.
        ogColor = Model.GetComponent<SkinnedMeshRenderer>().material.color;
        KillTrigger.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {

        //RayCasting for Player
        RaycastHit hit;
        // Forward plus up to 0.25 of random jitter on each axis, so over successive frames the
        // 50-unit probe sweeps a small cone rather than a single line.
        Vector3 FrontRay = transform.forward + new Vector3(Random.Range(-.25f, .25f), Random.Range(-.25f, .25f), Random.Range(-.25f, .25f));

        if (Physics.Raycast(transform.position, FrontRay, out hit, 50))
        {
            Debug.DrawRay(transform.position, FrontRay, Color.red, 50);

            if (hit.transform.tag == "Player")
            {
                if (Physics.Raycast(transform.position, FrontRay, Mathf.Infinity, 8))
                {
                }
                // A Player hit overrides whatever state the bot was in, on every frame the ray
                // lands on one.
                LerpTo = hit.transform;
                Model.GetComponent<SkinnedMeshRenderer>().material.color = Color.red;
                KillTrigger.SetActive(true);
                State = 4;
            }
        }
       
        //state machine
        if (State == 1)
        {
            LerpTo = MoveToSpot().transform;
            // States 2 and 3 read LerpTo every frame, so it must be assigned before leaving state
            // 1.
            State = 2;
        }
        else if (State == 2)
        {
            //jump movement
            if (jumpWarmUp)
            {
                // Hop cycle: time accumulates for warmupTime (0.5 s), then one jump is made. After
                // that, nothing happens until IsGrounded is true again.
                jumpWarmUpTimer += Time.deltaTime;
                if (jumpWarmUpTimer > warmupTime)
                {
                    jumpWarmUp = false;
                    Jump();
                }
            }
            else if (IsGrounded())
            {
                // Only after landing: face the target, let CheckForward turn 90 degrees if a wall
                // is close ahead, then restart the warm-up.
                transform.LookAt(LerpTo);
                CheckForward();
                jumpWarmUp = true;
                jumpWarmUpTimer = 0;
            }
            // Coming within 10 units of the destination sends the bot back to state 1 for a new
            // one.
            if (Vector3.Distance(transform.position, LerpTo.position) < 10)
            {
                State = 1;
            }


        }
        else if (State == 3)
        {
            transform.LookAt(LerpTo);
            ClimbWall();

            if (Vector3.Distance(transform.position, LerpTo.position) < 8)
            {
                State = 1;
                Debug.Log("Get New Destination");
            }
        }
        else if (State == 4)
        { //Attacking
            transform.LookAt(LerpTo);
            // Adds 0.8 along forward to the velocity on every frame, so the charge keeps speeding
            // up until the strike ends.
            GetComponent<Rigidbody>().velocity += .8f * gameObject.transform.forward;

            if (KillTrigger.GetComponent<BotAttack>().HasKilled)
            {
                // Same respawn as in Start, followed by a reset to state 1 and the original color.
                crows = GameObject.FindGameObjectsWithTag("ScareCrowSpawn" + colorSide + "");
                rand = Random.Range(0, crows.Length);
                GameObject temp = crows[rand];
                transform.position = temp.transform.position;
                State = 1;
                Model.GetComponent<SkinnedMeshRenderer>().material.color = ogColor;
                KillTrigger.SetActive(false);


                Debug.Log("Strike Complete");
            }
        }

        
	}

    /// <summary>
    /// Draws random spawn points, recursing until one lies within 50 units of the bot. Its own spot
    /// counts, since a distance of 0 passes the test.
    /// </summary>
    GameObject MoveToSpot()
    {
        rand = Random.Range(0, crows.Length);
         GameObject temp = crows[rand];
        if (Vector3.Distance(transform.position, temp.transform.position) > 50)
        {
            return MoveToSpot();

        }
                
        return temp;
    }

    /// <summary>
    /// If anything lies within checkDistance (2) ahead, rays are cast to the right and left, and
    /// the bot turns 90 degrees toward the side whose hit is farther.
    /// </summary>
    void CheckForward()
    {
        if (Physics.Raycast(transform.position, transform.forward, checkDistance))
        {
            RaycastHit hit;
            Physics.Raycast(transform.position, transform.right, out hit);
            RaycastHit hit2;
            Physics.Raycast(transform.position, -transform.right, out hit2);
            // Example: right hit at 6 and left hit at 3 gives Rotate +90 about y, which is a right
            // turn.
            if (hit.distance > hit2.distance )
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
        // Adds 10 upward plus 4 along forward to the current velocity, rather than replacing it.
        GetComponent<Rigidbody>().velocity += new Vector3(0, 10, 0) + 4 * gameObject.transform.forward;
    }

    bool IsGrounded()
    {
        // The ray reaches 3.12 below the pivot; any hit within that counts as grounded.
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.1f);
    }

    void ClimbWall()
    {
        // With a surface within 2 units ahead, each call adds 1 of upward velocity; otherwise it
        // adds 1 along forward.
        if (Physics.Raycast(transform.position, transform.forward, 2))
        {
            GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + new Vector3(0, 1, 0);
        }
        else
        {
            GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + 1 * gameObject.transform.forward;
        }
    }
}
