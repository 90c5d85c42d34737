using UnityEngine;

/// <summary>
/// The tavern's tournament event submenu, holding the event's description tab and its ranking between two papers.
/// </summary>
public class TemporaryEventMenu : SubmenuEntry
{
	public GameObject TopPaper;
	public GameObject BottomPaper;

	public TavernMenu ParentMenu
	{
		get { return Parent as TavernMenu; }
	}
}
