/*
 * Platform layer for PC. It names users P1 to P4, needs no per-frame or per-user work, and maps
 * the system language to the game's Language through a dictionary filled in the constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public class PCManager : PlatformManager
{
		#region Constructor
		Dictionary<SystemLanguage, Language> languageMapping = new Dictionary<SystemLanguage, Language> ();

		public PCManager()
		{
				InitializeLanguageMapping ();
		}

		#endregion 
		#region Overrides
		public override void Update()
		{
		}

		public override string GetUsername(int user)
		{
				// Ids outside 0..3 return null; for example user 2 gives "P3".
				string username = null;

				// Make sure the requested id is valid
				if (user >= 0 && user <= 3) {
						username = "P" + (user + 1);
				}

				return username;
		}

		public override void InitializeUser(int user)
		{
				// Nothing to do
		}

		public override Language GetLanguage()
		{
				// On a miss, TryGetValue writes default(Language) into language and an error is
				// logged.
				Language language = (Language) (-1);

				// Attempt to retrieve the language associated with the current system's language
				if (!languageMapping.TryGetValue(Application.systemLanguage, out language)) {
						Debug.LogErrorFormat("PlatformManager: Unable to retrieve current system language {0}", Application.systemLanguage);
				}

				return language;
		}

		#endregion  
		#region Private Methods
		protected override void InitializeLanguageMapping()
		{
				// Only English, Spanish and French are mapped. Add throws on a repeated key, so
				// this must run once per instance.
				languageMapping.Add (SystemLanguage.English, Language.EN);
				languageMapping.Add (SystemLanguage.Spanish, Language.SP);
				languageMapping.Add (SystemLanguage.French, Language.FR);
		}

		#endregion
}
