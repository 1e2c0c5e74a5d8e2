/*
 * Blinks an Image by toggling its alpha every flashDelay+1 frames, e.g. every 4th frame when
 * flashDelay is 3.
 */
using UnityEngine;

public class LoadingBar : MonoBehaviour {
	public int flashDelay;
	private int counter = 0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		counter += 1;
		if(counter > flashDelay)
		{
			counter = 0;
			float curAlpha = GetComponent<UnityEngine.UI.Image>().color.a;
			// Alpha is only ever 0 or 255 here, so 10 just tells the two states apart.
			if( curAlpha < 10f)
			{
				GetComponent<UnityEngine.UI.Image>().color = new Color(255,255,255,255);
			}
			else
			{
				GetComponent<UnityEngine.UI.Image>().color = new Color(255,255,255,0);
			}
	
		}
	}
}
