/*
 * Sets a UI Text on the same object to the localized string for its key at Start; an empty key
 * leaves the existing text untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedUIText : MonoBehaviour {
	[SerializeField] string key;
	string localizedString;
	Text uiText;

	protected virtual void Awake() {
		uiText = GetComponent<Text>();
	}

	protected virtual void Start() {
		SetLocalizedText (key);
	}

	protected void SetLocalizedText(string key){
		if (!key.Equals (string.Empty)) {
			localizedString = LocalizationFileManager.GetLocalizedString (key);
			uiText.text = localizedString;
		}
	}
}
