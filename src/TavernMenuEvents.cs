using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tavern's MenuEventCallback: it sets each tab's ParentMenu to the submenu above it, initializes and fits every
/// tab, and hands the rest to the tabs of the submenu shown: loading and unloading (also when another submenu is
/// entered while the tavern is open, which then gets SwitchTo), the menu's events and a change of language. The
/// header's back button returns to the city.
/// One tab of a submenu shows at a time, the first at the start; a tap on a button of Tabs, named after a tab and
/// labelled with its GetName, shows that tab in its submenu.
/// </summary>
public class TavernMenuEvents : MenuEventCallback
{
	public Transform Tabs;

	private TavernSubmenuTab[] tabs;
	private List<TavernSubmenuTab> shownTabs = new List<TavernSubmenuTab>();
	private List<TavernSubmenuTab> loadedTabs = new List<TavernSubmenuTab>();

	public override void Initialize()
	{
		tabs = GetComponentsInChildren<TavernSubmenuTab>(true);
		foreach (TavernSubmenuTab tab in tabs)
		{
			tab.ParentMenu = tab.GetComponentInParent<SubmenuEntry>();
			tab.Initialize();
		}
	}

	/// <summary>Enters the tab's submenu and shows the tab in place of the submenu's other tabs.</summary>
	public void ShowTab(TavernSubmenuTab tab)
	{
		tab.ParentMenu.Enter();
		foreach (TavernSubmenuTab other in tabs)
		{
			if (other.ParentMenu == tab.ParentMenu)
			{
				other.gameObject.SetActive(other == tab);
			}
		}
	}

	public override void FitToResolution(bool firstTime)
	{
		foreach (TavernSubmenuTab tab in tabs)
		{
			tab.FitToResolution();
		}
		if (firstTime)
		{
			ShowFirstTabs();
		}
	}

	/// <summary>Each submenu shows its first tab, as when the tavern opens.</summary>
	private void ShowFirstTabs()
	{
		foreach (TavernSubmenuTab tab in tabs)
		{
			tab.gameObject.SetActive(System.Array.Find(tabs, other => other.ParentMenu == tab.ParentMenu) == tab);
		}
	}

	/// <summary>The loaded tabs retranslate after a change of language; the first translation comes before they are loaded.</summary>
	public override void AfterTranslation(Language language, bool firstTime)
	{
		foreach (Transform button in Tabs)
		{
			button.GetComponentInChildren<TextMeshWrapper>().Text = System.Array.Find(tabs, tab => tab.name == button.name).GetName();
		}
		if (!firstTime)
		{
			loadedTabs.ForEach(tab => tab.AfterTranslation());
		}
	}

	public override void OnLoad()
	{
		shownTabs = ShownTabs();
		loadedTabs = new List<TavernSubmenuTab>(shownTabs);
		loadedTabs.ForEach(tab => tab.OnLoad());
	}

	public override void OnUnload()
	{
		loadedTabs.ForEach(tab => tab.OnUnload());
		loadedTabs.Clear();
		shownTabs.Clear();
		ShowFirstTabs();
	}

	/// <summary>
	/// A tab shown while the tavern is open (another submenu entered, or a tab chosen) is loaded the first time and
	/// switched to after that; it stays loaded until the tavern unloads.
	/// </summary>
	void Update()
	{
		if (tabs == null || !GetComponent<TouchMenuManager>().IsActive)
		{
			return;
		}
		List<TavernSubmenuTab> shown = ShownTabs();
		if (shown.Count > 0 && !shown.TrueForAll(shownTabs.Contains))
		{
			foreach (TavernSubmenuTab tab in shown.FindAll(tab => !shownTabs.Contains(tab)))
			{
				if (loadedTabs.Contains(tab))
				{
					tab.SwitchTo();
				}
				else
				{
					loadedTabs.Add(tab);
					tab.OnLoad();
				}
			}
			shownTabs = shown;
		}
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element.transform.parent == Tabs && evt.Type == MenuEventType.Special && evt.SpecialValue == Button.SPECIAL_EVENT_CLICK)
		{
			ShowTab(System.Array.Find(tabs, tab => tab.name == element.name));
			return;
		}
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
