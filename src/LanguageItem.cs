/*
 * Shows the text of a sheet and id of LanguageManager, from its first frame and again whenever the language changes.
 * Subclasses fetch what they write to once (DoInit, on Awake) and say where the text goes (SetText).
 */
using UnityEngine;

public abstract class LanguageItem : MonoBehaviour
{
	public Sheet Sheet;
	public int id;

	void Awake()
	{
		DoInit();
	}

	void Start()
	{
		SetText(LanguageManager.Instance.Text[Sheet, id]);
	}

	/// <summary>LanguageManager calls it on the items in the scene when the language changes.</summary>
	public void OnLanguageChanged(Language oldLanguage, Language newLanguage)
	{
		SetText(LanguageManager.Instance.Text[Sheet, id]);
	}

	protected abstract void DoInit();

	protected abstract void SetText(string text);
}
