/*
 * Holds the game's localization data in static dictionaries: strings parsed from a CSV text
 * resource, and sprites registered from the scene. LoadLocalizationData must run before
 * LoadPresetImages, because the image lookup indexes each sprite array by CurrentLanguage, which
 * the string load sets. Lookups never throw on unknown keys: strings come back as "[MISSING]" and
 * images as null with a warning.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public static class LocalizationFileManager {
	public static Language CurrentLanguage { get; set;}
	private static Dictionary<string, string> baseLanguageStrings = new Dictionary<string, string>();
	private static Dictionary<string, string> localizedStrings = new Dictionary<string, string>();
	private static Dictionary<string, Sprite> images = new Dictionary<string, Sprite>();
	private const string CLASS_NAME = "LocalizationFileManager";

	public static void LoadLocalizationData (Language language){
		string fileData = Resources.Load("Localization/Localization").ToString ();
		StringReader reader = new StringReader (fileData);
		var parsedData = CsvParser.ParseHeadAndTail(reader, ',', '"');
		var header = parsedData.first;
		var lines = parsedData.second;
		LoadLanguageInfo(language, header, lines);
	}

	public static string GetLocalizedString (string key){
		return GetLanguageString (key, localizedStrings);
	}

	public static string GetBaseLanguageString(string key){
		return GetLanguageString (key, baseLanguageStrings);
	}

	private static string GetLanguageString (string key, Dictionary<string, string> stringMapping){
		string result = string.Empty;
		if (!stringMapping.TryGetValue (key, out result)) {
			result = "[MISSING]";
		}
		return result;
	}

	/// <summary>
	/// Column 0 holds the key, column 1 the base language and column (int)language + 1 the target,
	/// so a Language value of 2 reads column 3. Keys already present keep their first value, so a
	/// second load does not overwrite them.
	/// </summary>
	private static void LoadLanguageInfo(Language language, IList<string> header, IEnumerable<IList<string>> lines) {
		CurrentLanguage = language;
		int keyIndex = 0;
		int targetLanguageIndex = (int) language + 1;
		int baseLanguageIndex = 1;

		if (!IsValidHeader (header)) {
			Debug.LogWarningFormat ("{0}: Unable to process file with header {1}", CLASS_NAME, header);
			return;
		}

		foreach (var line in lines.Skip(1)) {
			var key = line [keyIndex];
			if (!localizedStrings.ContainsKey (key)) {
				localizedStrings.Add (key, line [targetLanguageIndex]);
			}

			if (!baseLanguageStrings.ContainsKey (key)) {
				baseLanguageStrings.Add (key, line [baseLanguageIndex]);
			}
		}
	}

	private static bool IsValidHeader(IList<string> header){
		return true; //let header be whatever
	}

	private static bool IsPathValid (string path){
		FileInfo fileInfo = new FileInfo (path);
		if (fileInfo.IsReadOnly) {
			Debug.LogWarningFormat ("{0}: file {1} is readonly, using previous file.", CLASS_NAME, path);
			return false;
		}
		return true;
	}

	public static void LoadPresetImages(LocalizedImage[] imgs){
		for (int i = 0; i < imgs.Length; i++){
			string key = imgs[i].key;
			// The sprite array is indexed by the language's numeric value, so each entry needs one
			// sprite per language in enum order.
			Sprite img = imgs[i].images[(int)CurrentLanguage];
			if (!images.ContainsKey(key)) {
				images.Add (key, img);
			}
		}
	}

	public static Sprite GetLocalizedImage (string key){
		Sprite result;
		if (!images.TryGetValue (key, out result)) {
			Debug.LogWarning ("Loading failed for " + key);
			result = null;
		}
		return result;
	}
}
