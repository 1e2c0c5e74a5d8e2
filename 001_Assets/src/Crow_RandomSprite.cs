/*
 * Shows a random sprite from List on this object's SpriteRenderer at start.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour 
{

    public Sprite[] List;

	// Use this for initialization
	void Start ()
    {
        int rand = Random.Range(0, List.Length);
        GetComponent<SpriteRenderer>().sprite = List[rand];
    }

}
