/*
 * Asset that writes a language into the scene's LanguageDataSingleton, which must exist when
 * SetLanguage runs, and keeps a reference to it.
 */
using UnityEngine;

[CreateAssetMenu(order = 1, fileName = "LanguageData")]
public class LanguageData : ScriptableObject
{
   public Language _language;
   public LanguageDataSingleton _languageDataSingleton;

   public void SetLanguage(Language language)
   { 
      _languageDataSingleton = FindObjectOfType<LanguageDataSingleton>();
      _languageDataSingleton._language = language;
   }

}
