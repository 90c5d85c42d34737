using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's main menus by name, and the player level after which each menu or feature opens, which the configuration's
/// "menuLevels" part gives (a name it does not list is open from the start).
/// </summary>
public static class CardMenuHelper
{
	private static readonly Dictionary<string, int> levelsRequired = new Dictionary<string, int>();

	/// <summary>The tavern's menu (its submenus: EventsMenu, QuestMenu, VassalsMenu), or null while it is not loaded.</summary>
	public static Menu Tavern
	{
		get { return FindMenu("Tavern"); }
	}

	/// <summary>The city, the game's first menu after the login.</summary>
	public static Menu MainMenu
	{
		get { return FindMenu("MainMenu"); }
	}

	/// <summary>The arena (its submenus: RankingMenuTab, CasualMenu, FriendlistMenu).</summary>
	public static Menu MultiplayerMenu
	{
		get { return FindMenu("MultiplayerMenu"); }
	}

	/// <summary>The campaign.</summary>
	public static Menu SingleplayerMenu
	{
		get { return FindMenu("SingleplayerMenu"); }
	}

	/// <summary>The armory's shop (its submenus: BoostersMenu).</summary>
	public static Menu MarketplaceMenu
	{
		get { return FindMenu("MarketplaceMenu"); }
	}

	/// <summary>The card album (its submenus: CardFusionMenu).</summary>
	public static Menu CardAlbum
	{
		get { return FindMenu("CardAlbum"); }
	}

	/// <summary>Enters the campaign at a mission of a chapter (both 1-based), which its list marks.</summary>
	public static void EnterCampaignMenu(int chapter, int mission)
	{
		CampaignMenu.FocusedMission = new int[] { chapter, mission };
		SingleplayerMenu.Enter();
	}

	/// <summary>
	/// Whether the player's chosen deck holds the balance's CardsCountInDeck cards; when it does not and
	/// showLoadDeckAvatar is set, the player is told (InformAboutIncorrectDeck).
	/// </summary>
	public static bool HasCorrectDeck(bool showLoadDeckAvatar = true)
	{
		User user = UserInterface.CurrentUser;
		bool correct = user.Decks.Count > 0 && user.ChoosenDeck.Cards.Count == BalanceInterface.GetCurrentBalance().CardsCountInDeck;
		if (!correct && showLoadDeckAvatar)
		{
			InformAboutIncorrectDeck();
		}
		return correct;
	}

	/// <summary>Tells the player that the chosen deck has not the cards a game needs.</summary>
	public static void InformAboutIncorrectDeck()
	{
		(MainMenuManager.Instance.dialogs[1] as DialogBox).Show("Deck", "Your deck needs " + BalanceInterface.GetCurrentBalance().CardsCountInDeck + " cards.", (DialogWindow dialog, int button) => { });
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
		return UserInterface.CurrentUser.Level > GetLevelRequiredForMenu(name);
	}

	/// <summary>The menu of that name; one not made yet is made from its prefab and left closed, as ChangeMenuWithFade makes it.</summary>
	private static Menu FindMenu(string name)
	{
		GameObject menu = GameObject.Find(name);
		if (menu != null)
		{
			return menu.GetComponent<Menu>();
		}
		if (!MainMenuManager.Instance.Menus.ContainsKey(name))
		{
			MainMenuManager.Instance.CreateDynamicMenu(name);
			MainMenuManager.Instance.Menus[name].gameObject.SetActive(false);
		}
		// A closed menu is inactive, so GameObject.Find misses it.
		return MainMenuManager.Instance.Menus[name].GetComponent<Menu>();
	}

	// Area E (card album):
	/// <summary>
	/// Goes to the menu of that name (created from its prefab on first use) in place of the top menu, under a
	/// loading fade: onFaded runs once the screen is covered, before the menu opens, and onFinish after.
	/// </summary>
	public static void ChangeMenuWithFade(string name, ActionDelegate onFaded = null, ActionDelegate onFinish = null, bool closeTopMenu = true)
	{
		MainMenuManager manager = MainMenuManager.Instance;
		object fade = new object();
		Loading.Instance.Show(fade, Loading.LoadingSource.menu, null);
		if (onFaded != null)
		{
			onFaded();
		}
		if (!manager.Menus.ContainsKey(name))
		{
			manager.CreateDynamicMenu(name);
		}
		if (closeTopMenu && manager.TopMenu != null && manager.TopMenuName != name)
		{
			manager.CloseMenu(manager.TopMenuName);
		}
		manager.AddActiveMenu(name);
		Loading.Instance.Hide(fade);
		if (onFinish != null)
		{
			onFinish();
		}
	}
}
