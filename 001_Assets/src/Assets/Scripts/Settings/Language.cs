/// <summary>
/// The languages the game is localized in; the value + 1 is the language's column in the
/// Localization file. (Language)(-1) stands for an unknown language.
/// </summary>
public enum Language
{
	EN = 0,
	SP = 1,
	FR = 2
}
