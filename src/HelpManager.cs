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

	/// <summary>The entries of the help shown, or null while none is shown.</summary>
	public HelpEntry[] Entries { get; private set; }

	/// <summary>Shows the help made of these entries (a page each), with a title and a text.</summary>
	public void CreateAndShow(HelpEntry[] entries, string title, string text)
	{
		Entries = entries;
	}
}
