using UnityEngine;

/// <summary>
/// The tavern's MenuEventCallback: it sets each tab's ParentMenu to the submenu above it and hands the menu's
/// calls to the tabs; the menu's events go to the tabs of the submenu that is shown.
/// </summary>
public class TavernMenuEvents : MenuEventCallback
{
	private TavernSubmenuTab[] tabs;
	private TavernSubmenuTab shownTab;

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

	public override void AfterTranslation(Language language, bool firstTime)
	{
		foreach (TavernSubmenuTab tab in tabs)
		{
			tab.AfterTranslation();
		}
	}

	public override void OnLoad()
	{
		foreach (TavernSubmenuTab tab in tabs)
		{
			tab.OnLoad();
		}
	}

	public override void OnUnload()
	{
		foreach (TavernSubmenuTab tab in tabs)
		{
			tab.OnUnload();
		}
	}

	/// <summary>Calls SwitchTo on a tab when its submenu becomes the one shown.</summary>
	void Update()
	{
		TavernSubmenuTab shown = System.Array.Find(tabs ?? new TavernSubmenuTab[0], tab => tab.gameObject.activeInHierarchy);
		if (shown != shownTab && shown != null)
		{
			shown.SwitchTo();
		}
		shownTab = shown;
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		foreach (TavernSubmenuTab tab in tabs)
		{
			if (tab.gameObject.activeInHierarchy)
			{
				tab.OnMenuEvent(element, evt);
			}
		}
	}
}
