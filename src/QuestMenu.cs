using UnityEngine;

/// <summary>
/// The tavern's quests submenu ("QuestMenu"), holding the quest tab and the daily quest tab over the tavern's paper.
/// </summary>
public class QuestMenu : SubmenuEntry
{
	/// <summary>Darkens the menu behind an open quest's details (it carries a MenuEventEater).</summary>
	public GameObject Fader;
	/// <summary>The paper at the top of the scroll, under which the tabs lay out.</summary>
	public GameObject TopPaper;

	public TavernMenu ParentMenu
	{
		get { return Parent as TavernMenu; }
	}

	/// <summary>The width of the tavern's paper, as a part of the menu camera's width.</summary>
	public float PaperWidth
	{
		get { return ParentMenu.PaperScroll.ScrollBackgroundWidth / PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x; }
	}
}
