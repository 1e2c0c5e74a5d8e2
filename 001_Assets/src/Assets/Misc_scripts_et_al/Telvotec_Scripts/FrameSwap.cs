using UnityEngine;

public class FrameSwap : MonoBehaviour {

	public Sprite[] Frames;
	private int frame;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Each L press advances one sprite and wraps to 0 after the last. Since frame starts at 0,
		// the first press shows Frames[1].
		if (Input.GetKeyDown (KeyCode.L)) {
			if (frame < (Frames.Length - 1)) {
				frame += 1;
			} else {
				frame = 0;
			}
			GetComponent<SpriteRenderer>().sprite = Frames [frame];
		}		
	}
}
