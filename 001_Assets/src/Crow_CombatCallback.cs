/*
 * Collects what a weapon hitbox trigger is touching: other living players' hitboxes, objects
 * tagged Scarecrow1 or Scarecrow2, and objects whose names contain "Soccer" or "sherukin". Enter
 * and Stay add each match to targets once, set target to the latest match and set collision; Exit
 * removes the object and clears both. A player match stores the other player's root object, while
 * the other kinds store the collider's own object. Stay also drops a player's root object from
 * targets once this hitbox's own root player is dead.
 */
using UnityEngine;
using System.Collections.Generic;


    public class CombatCallback : MonoBehaviour
{

    public GameObject myHitbox;

    public bool collision;

    public GameObject target;
    public List<GameObject> targets;

    private void OnTriggerEnter(Collider col)
    {
        // Both the struck root and this root must have a CharacterControllerChambara that is
        // alive, and myHitbox is skipped so a player's own hitbox never counts as a hit.
        if (col.gameObject.tag == "PlayerHitbox" &&col.gameObject!=myHitbox && 
            col.transform.root.gameObject.GetComponent<CharacterControllerChambara>().isAlive&&
            transform.root.gameObject.GetComponent<CharacterControllerChambara>().isAlive) // Player Hit
        {
            collision = true;
            target = col.transform.root.gameObject;

            // Enter and Stay fire again and again for the same collider, so the Contains check
            // keeps each object in targets only once.
            if(!targets.Contains(target))
                targets.Add(target);
        }

        // SCARECROW
        if (col.gameObject.tag == "Scarecrow1" || col.gameObject.tag == "Scarecrow2")
        {
            collision = true;
            target = col.gameObject;

            if(!targets.Contains(target))
                targets.Add(target);
        }

        // SOCCER BALL or DUMMY
        if (col.gameObject.name.Contains("Soccer") || col.gameObject.name.Contains("sherukin"))
        {
            collision = true;
            target = col.gameObject;

            if(!targets.Contains(target))
                targets.Add(target);
        }
    }

    /// <summary>
    /// Repeats the Enter checks every physics step, so an object that was already overlapping when
    /// a condition became true, such as both players being alive, is still added.
    /// </summary>
    private void OnTriggerStay(Collider col)
    {
        if (col.gameObject.tag == "PlayerHitbox" && col.gameObject != myHitbox && 
            col.transform.root.gameObject.GetComponent<CharacterControllerChambara>().isAlive&&
            transform.root.gameObject.GetComponent<CharacterControllerChambara>().isAlive) // Player Hit
        {
            collision = true;
            target = col.transform.root.gameObject;

            if(!targets.Contains(target))
                targets.Add(target);
        }

        // Applies when this hitbox's own root is not alive; the other player's root is removed and
        // target and collision are cleared.
        if (col.gameObject.tag == "PlayerHitbox" &&col.gameObject !=myHitbox && 
            !transform.root.gameObject.GetComponent<CharacterControllerChambara>().isAlive) // stop hitting ragdolls
        {
            collision = false;
            target = null;
            targets.Remove(col.transform.root.gameObject);
        }

        // SCARECROW
        if (col.gameObject.tag == "Scarecrow1" || col.gameObject.tag == "Scarecrow2")
        {
            collision = true;
            target = col.gameObject;

            if(!targets.Contains(target))
                targets.Add(target);
        }

        // SOCCER BALL or DUMMY
        if (col.gameObject.name.Contains("Soccer") || col.gameObject.name.Contains("sherukin"))
        {
            collision = true;
            target = col.gameObject;

            if(!targets.Contains(target))
                targets.Add(target);
        }
    }

    private void OnTriggerExit (Collider col)
    {
        // Checks no alive state, so a player hitbox leaving is removed whatever state either
        // player is in; target and collision are cleared even when other entries remain in
        // targets.
        if (col.gameObject.tag == "PlayerHitbox" && col.gameObject != myHitbox)
        {
            collision = false;
            target = null;
            targets.Remove(col.transform.root.gameObject);
        }

        // SCARECROW
        if (col.gameObject.tag == "Scarecrow1" || col.gameObject.tag == "Scarecrow2")
        {
            collision = false;
            target = null;
            targets.Remove(col.gameObject);
        }

        // SOCCER BALL or DUMMY
        if (col.gameObject.name.Contains("Soccer") || col.gameObject.name.Contains("sherukin"))
        {
            collision = false;
            target = null;
            targets.Remove(col.gameObject);
        }
    }
}
