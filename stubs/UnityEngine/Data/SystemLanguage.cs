// Stand-in for UnityEngine.SystemLanguage (Unity engine): the languages the game names.
namespace UnityEngine
{
	/// <summary>
	/// The operating system's language (Application.systemLanguage).
	/// </summary>
	public enum SystemLanguage
	{
		English,
		French,
		Spanish,
		Unknown
	}
}
