using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tavern's MenuEventCallback: it sets each tab's ParentMenu to the submenu above it, initializes and fits every
/// tab, and hands the rest to the tabs of the submenu shown: loading and unloading (also when another submenu is
/// entered while the tavern is open, which then gets SwitchTo), the menu's events and a change of language. The
/// header's back button returns to the city.
/// </summary>
public class TavernMenuEvents : MenuEventCallback
{
	private TavernSubmenuTab[] tabs;
	private List<TavernSubmenuTab> shownTabs = new List<TavernSubmenuTab>();

	public override void Initialize()
	{
		tabs = GetComponentsInChildren<TavernSubmenuTab>(true);
		foreach (TavernSubmenuTab tab in tabs)
		{
			tab.ParentMenu = tab.GetComponentInParent<SubmenuEntry>();
			tab.Initialize();
		}
	}

	public override void FitToResolution(bool firstTime)
	{
		foreach (TavernSubmenuTab tab in tabs)
		{
			tab.FitToResolution();
		}
	}

	/// <summary>The shown tabs retranslate after a change of language; the first translation comes before they are loaded.</summary>
	public override void AfterTranslation(Language language, bool firstTime)
	{
		if (!firstTime)
		{
			shownTabs.ForEach(tab => tab.AfterTranslation());
		}
	}

	public override void OnLoad()
	{
		shownTabs = ShownTabs();
		shownTabs.ForEach(tab => tab.OnLoad());
	}

	public override void OnUnload()
	{
		shownTabs.ForEach(tab => tab.OnUnload());
		shownTabs.Clear();
	}

	/// <summary>When another submenu is entered while the tavern is open, its tabs are loaded in place of the others.</summary>
	void Update()
	{
		if (tabs == null || !GetComponent<TouchMenuManager>().IsActive)
		{
			return;
		}
		List<TavernSubmenuTab> shown = ShownTabs();
		if (shown.Count > 0 && !shown.TrueForAll(shownTabs.Contains))
		{
			OnUnload();
			shownTabs = shown;
			shownTabs.ForEach(tab => tab.OnLoad());
			shownTabs.ForEach(tab => tab.SwitchTo());
		}
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element == GetComponent<TavernMenu>().Header.BackButton && evt.Type == MenuEventType.Special && evt.SpecialValue == (int)DragonButton.Action.ButtonUp)
		{
			CardMenuHelper.MainMenu.Enter();
			return;
		}
		foreach (TavernSubmenuTab tab in shownTabs.ToArray())
		{
			tab.OnMenuEvent(element, evt);
		}
	}

	private List<TavernSubmenuTab> ShownTabs()
	{
		return new List<TavernSubmenuTab>(System.Array.FindAll(tabs, tab => tab.gameObject.activeInHierarchy));
	}
}
