/*
 * Declares an empty MonoBehaviour subclass whose constructor does nothing.
 */
using UnityEngine;

public class Behaviour : MonoBehaviour {

	public Behaviour()
	{
		
	}
	
	
}
