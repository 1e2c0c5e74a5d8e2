using UnityEngine;

public class CheckSystemForUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Caches the TextMesh on this object; it is null if none is attached.
		myText = gameObject.GetComponent<TextMesh> ();
	}
	
	private TextMesh myText;

}
