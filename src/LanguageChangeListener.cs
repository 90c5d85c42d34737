/*
 * Base for components told the old and new language on a switch.
 */
using UnityEngine;

public abstract class LanguageChangeListener : MonoBehaviour
{
	public abstract void OnLanguageChanged(Language oldLanguage, Language newLang);
}
