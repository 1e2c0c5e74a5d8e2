/*
 * In Awake, picks the debug language or the PC platform's language and loads the localization
 * table ahead of Start-time readers.
 */
using UnityEngine;

public class LocalizationManager : MonoBehaviour {
	[SerializeField] bool isDebug;
	[SerializeField] Language debugLanguage;
	Language language;
	PlatformManager platformManager; 

	void Awake(){
		Init();
	}

	void Init(){
		platformManager = new PCManager ();
		language = isDebug ? debugLanguage : platformManager.GetLanguage ();
		LocalizationFileManager.LoadLocalizationData (language);
	}
}
