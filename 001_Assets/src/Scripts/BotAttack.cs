/*
 * Trigger for a bot's strike: when a collider tagged Player enters, it records the kill and makes
 * that player call Suicide.
 */
using UnityEngine;

public class BotAttack : MonoBehaviour {

    public bool HasKilled = false;

	void OnTriggerEnter (Collider collision) {
	    if (collision.transform.tag == "Player")
        {
            HasKilled = true;
            collision.GetComponent<CharacterControllerChambara>().Suicide();
        }
	}
}
