/// <summary>
/// The app's language, chosen on the LanguageData asset and on LanguageDataSingleton; a new field
/// starts as english.
/// </summary>
public enum Language
{
    english,
    hebrew,
    french,
    russian
}
