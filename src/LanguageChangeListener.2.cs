using UnityEngine;

/// <summary>
/// Abstract MonoBehaviour, so subclasses must be components on a GameObject to receive language
/// changes.
/// </summary>
public abstract class LanguageChangeListener : MonoBehaviour
{
	/*! \brief Called when language changes */
	public abstract void OnLanguageChanged(Language oldLanguage, Language newLang);
}
