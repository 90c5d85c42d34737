using UnityEngine;

/// <summary>
/// The tavern (CardMenuHelper.Tavern): a menu over a paper scroll whose submenus (QuestMenu, TemporaryEventMenu) hold
/// the tabs (TavernSubmenuTab). TavernMenuEvents, beside it on the root, hands the menu's calls to the tabs.
/// </summary>
public class TavernMenu : Menu
{
	public PaperScrollBackground PaperScroll;

	/// <summary>The menu's layout values (TourmentEventDescriptionTab reads and writes them).</summary>
	public MenuGraphicParameters Parameters
	{
		get { return GetComponent<MenuGraphicParameters>(); }
	}
}
