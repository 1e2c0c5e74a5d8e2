/*
 * Looks up the localized sprite for a SwappableImage's key; an empty key logs a warning and yields
 * null, as does an unknown key.
 */
using UnityEngine;
using UnityEngine.UI;

public static class LocalizedImageSwapper {
	public static Sprite getSwappableImage(SwappableImage swapme){
		string key = swapme.key;
		if (!key.Equals (string.Empty)) {
			return LocalizationFileManager.GetLocalizedImage (key);
		}
		Debug.LogWarning ("Key not defined");
		return null;

	}
}

[System.Serializable]
public class SwappableImage{
	public string key = string.Empty;
	public Sprite defaultImage;
}
