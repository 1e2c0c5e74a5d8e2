/*
 * Registers the inspector-assigned localized sprites at Start, after Awake has set the current
 * language.
 */
using UnityEngine;

public class LocalizedImageManager: MonoBehaviour {
	public LocalizedImage[] localizedImages;

	void Start(){
		LocalizationFileManager.LoadPresetImages (localizedImages);
	}
}
[System.Serializable]
public class LocalizedImage{
	public string key;
	public Sprite[] images;
}
