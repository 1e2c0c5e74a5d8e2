/*
 * Moves a rope segment's rigidbody each frame by adding an optional sine-wave sway, spawning one
 * lantern fixed to it, and pulling its velocity toward bodies on layers 8 or 31 that overlap its
 * trigger.
 */
using UnityEngine;

public class RopeLogic : MonoBehaviour {

    public bool windAffector;
    public bool hasLantern;
    public GameObject lanternPrefab;
    private GameObject myLantern;
    private Rigidbody attachedRigidBody;

    void Awake(){
        attachedRigidBody = GetComponent<Rigidbody>();
    }

    void Update(){
        if(windAffector){
            attachedRigidBody.velocity+= new Vector3(Mathf.Sin(Time.time*4f), Mathf.Sin(Time.time*2f), Mathf.Sin(Time.time*3f)) * Time.deltaTime * 10f;
        }
        if(hasLantern && myLantern==null){
            myLantern = (GameObject)Instantiate(lanternPrefab, transform.position, Quaternion.identity);
            myLantern.GetComponent<FixedJoint>().connectedBody = GetComponent<Rigidbody>();
            myLantern.transform.parent = transform.parent;
            // Clearing the flag keeps this to one spawn, even if the lantern is later destroyed.
            hasLantern = false;
        }
    }

    void OnTriggerStay(Collider col){
        if(col.gameObject.layer == 8 || col.gameObject.layer == 31){
            // Blend factor is deltaTime*48, so about 0.8 at 60 fps; Lerp clamps it at 1 below 48
            // fps, which snaps the velocity outright.
            attachedRigidBody.velocity = Vector3.Lerp(attachedRigidBody.velocity, col.GetComponent<Rigidbody>().velocity*1.75f, Time.deltaTime*48f);
        }
    }
}
