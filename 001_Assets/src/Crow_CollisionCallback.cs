/*
 * Tracks which non-trigger colliders currently overlap this object's trigger, so callers can ask
 * IsColliding. Enter adds the object to a set and bumps a counter, and exit removes it.
 * IsColliding first purges destroyed objects, which send no exit event, then publishes the set
 * size in collCount.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollisionCallback : MonoBehaviour
{
    public int collCount;

    private int collisions;
    public string lastCol = string.Empty;

    [SerializeField]
    public List<GameObject> collidingWith = new List<GameObject>();
    private HashSet <GameObject> cWith = new HashSet<GameObject>();
    private HashSet <GameObject> excludedObjects = new HashSet <GameObject>();
    private void OnTriggerEnter (Collider col)
    {
        lastCol = col.name;
        if (!col.isTrigger)
        {
            cWith.Add(col.gameObject);
            collisions++;
        }
    }

    private void OnTriggerExit (Collider col)
    {
        // Exit events are ignored once the counter is zero, so the counter never goes negative.
        if (!col.isTrigger && collisions != 0)
        {
            cWith.Remove(col.gameObject);
            collisions--;
        }
    }

    private void SetCleanup()
    {
        // Unity's overloaded == reports destroyed GameObjects as null, so those entries are
        // gathered here and then removed from the set.
        foreach(var go in cWith)
        {
            if (go == null)
                excludedObjects.Add(go);
        }
        cWith.ExceptWith(excludedObjects);
    }

    public bool IsColliding ()
    {
        SetCleanup();
        collCount = cWith.Count;
        return cWith.Count != 0;
    }
}
