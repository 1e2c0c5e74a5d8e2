/*
 * Sets this object's SpriteRenderer sprite once at Start from the localized image table, choosing
 * between two keys by the GameManager's Xbox icon setting.
 */
using UnityEngine;

public class ChangeLocalizedSprite : MonoBehaviour {
	SpriteRenderer m_SpriteRenderer;
	public string key = string.Empty;
	public string xbox_key = string.Empty;

	void Start () {
		bool shouldUseXboxIcons = false;
		GameManager gm = GameManager.Instance;
		if (gm.useXboxIcons) {
			shouldUseXboxIcons = true;
		}

		// configure container
		if (gameObject.GetComponent<SpriteRenderer> () != null) {
			m_SpriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
		}

		// prepare key
		string keyToUse = (shouldUseXboxIcons && !xbox_key.Equals(string.Empty)) ? xbox_key : key;

		// load it
		Sprite loadedSprite = LocalizationFileManager.GetLocalizedImage(keyToUse);
		m_SpriteRenderer.sprite = loadedSprite;
	}
}
