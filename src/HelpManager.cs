using UnityEngine;

/// <summary>
/// Shared component created at start by ApplicationInitializer from its prefab.
/// </summary>
public class HelpManager : MonoBehaviour
{
	public static HelpManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	// Area E (card album):
	/// <summary>The help shown now: its entries (each a text pointing at a part of the screen), title and footer.</summary>
	public HelpEntry[] Entries;
	public string Title;
	public string Footer;

	/// <summary>Shows the help made of the entries over the menus.</summary>
	public void CreateAndShow(HelpEntry[] entries, string title, string footer)
	{
		Entries = entries;
		Title = title;
		Footer = footer;
		gameObject.SetActive(true);
	}
}
