/*
 * Shows the localized string for a key on either a TextMesh or a UI Text, and can shrink the font
 * so longer translations fit. Awake wraps whichever component is present in DisplayText. Start
 * copies the renderer's material color, records the starting font size, then sets the text. Later
 * calls to SetLocalizedText therefore scale from that recorded size rather than from a previously
 * shrunk one.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {
	[SerializeField] string key;
	DisplayText displayText;
	string localizedString;
	int initFontSize;
	[SerializeField] bool shouldResize = true;

	protected virtual void Awake() {
		var textmesh = GetComponent<TextMesh>();
		var uiText = GetComponent<Text>();
		if (textmesh == null) {
			displayText = new DisplayText (uiText);
		} else {
			displayText = new DisplayText (textmesh);
		}

	}

	protected virtual void Start() {
		var materialComponent = GetComponent<Renderer>();
		if (materialComponent != null) {
			displayText.SetColor (materialComponent.material.color);
		}
		initFontSize = displayText.GetFontSize ();

		SetLocalizedText (key);

	}

	protected void SetLocalizedText(string key){
		localizedString = LocalizationFileManager.GetLocalizedString (key);
		string originalText = LocalizationFileManager.GetBaseLanguageString (key);
		displayText.SetText (localizedString);

		if (shouldResize) {
			int newFontSize = GetAdjustedFontSize (originalText, localizedString, initFontSize);
			displayText.SetFontSize (newFontSize);
		}
	}

	/// <summary>
	/// Scales by base length over new length, capped at 1, then divides by how many times more
	/// lines the new text has, never dividing by less than 1. Example: base "Play" has 4 characters
	/// and the new text has 8, one line each, at size 40; 4/8 = 0.5 gives 20.
	/// </summary>
	protected int GetAdjustedFontSize(string baseMsg, string newMessage, int baseFontSize){
		float originalTextLength = baseMsg.Length;
		float newTextLength = newMessage.Length;
		float result = originalTextLength / newTextLength; // at this point if new msg is longer than base msg => result < 1

		//count the number of lines
		float numLinesNewTextMesh = newMessage.Split (System.Environment.NewLine.ToCharArray ()).Length;
		numLinesNewTextMesh /= baseMsg.Split (System.Environment.NewLine.ToCharArray ()).Length;

		result = Mathf.Min (result, 1);
		return Mathf.RoundToInt (baseFontSize * result / Mathf.Max (numLinesNewTextMesh, 1));
	}

	/// <summary>
	/// Each method acts on the TextMesh when one was given, and otherwise on the UI Text.
	/// </summary>
	private class DisplayText {
		private TextMesh textmesh = null;
		private Text uiText = null;

		public DisplayText(TextMesh inTextMesh){
			textmesh = inTextMesh;
		}

		public DisplayText(Text inUIText){
			uiText = inUIText;
		}

		public void SetText(string txt){
			if (textmesh != null) {
				textmesh.text = txt;
			} else {
				uiText.text = txt;
			}
		}

		public void SetColor (Color color){
			if (textmesh != null) {
				textmesh.color = color;
			} else {
				uiText.color = color;
			}
		}

		public void SetFontSize(int newSize){
			if (textmesh != null) {
				textmesh.fontSize = newSize;
			} else {
				uiText.fontSize = newSize;
			}
		}

		public int GetFontSize(){
			return (textmesh == null) ? uiText.fontSize : textmesh.fontSize;
		}

		public bool IsValid(){
			return (textmesh != null || uiText != null);
		}
	}

}
