using System;
using System.Collections.Generic;

/// <summary>
/// The game's main menus by name, and the player level each menu or feature needs, which the configuration's
/// "menuLevels" part gives (a name it does not list is open from the start).
/// </summary>
public static class CardMenuHelper
{
	private static readonly Dictionary<string, int> levelsRequired = new Dictionary<string, int>();

	/// <summary>The tavern's menu (its submenus: EventsMenu, QuestMenu, VassalsMenu), or null while MainMenuManager has not added it.</summary>
	public static Menu Tavern
	{
		get { return FindMenu("Tavern"); }
	}

	/// <summary>Replaces the levels required with these (menu or feature name to level).</summary>
	public static void LoadLevelsRequired(Dictionary<string, object> levels)
	{
		levelsRequired.Clear();
		foreach (KeyValuePair<string, object> level in levels)
		{
			levelsRequired[level.Key] = Convert.ToInt32(level.Value);
		}
	}

	public static int GetLevelRequiredForMenu(string name)
	{
		return levelsRequired.SafeGet(name);
	}

	/// <summary>Whether the current player's level opens the menu or feature.</summary>
	public static bool HasAccessToMenu(string name)
	{
		return UserInterface.CurrentUser.Level >= GetLevelRequiredForMenu(name);
	}

	private static Menu FindMenu(string name)
	{
		TouchMenuManager menu = MainMenuManager.Instance.Menus.SafeGet(name);
		return menu == null ? null : menu.GetComponent<Menu>();
	}
}
