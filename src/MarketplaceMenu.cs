using UnityEngine;

/// <summary>
/// The armory's shop (CardMenuHelper.MarketplaceMenu): a header, the avatar bar, the tabs, and one page (ShopPart)
/// for each submenu, such as FactionsMenu. The page whose submenu is entered gets the menu's events; the header's
/// back button returns to the city, and a tab (a button under Tabs, named as its submenu) enters its page.
/// </summary>
public class MarketplaceMenu : MenuEventCallback
{
	public AvatarPart Avatar;
	/// <summary>The menu's header, made from its prefab with the menu.</summary>
	public MenuHeader Header;
	public GameObject Tabs;

	private ShopPart[] parts;
	private ShopPart currentPart;

	public override void Initialize()
	{
		Header = MenuHeader.Create();
		Header.transform.parent = transform;
		parts = GetComponentsInChildren<ShopPart>(true);
		foreach (ShopPart part in parts)
		{
			part.ParentMenu = this;
			part.Initialize();
		}
	}

	public override void FitToResolution(bool firstTime)
	{
		Header.FitToResolution();
		foreach (ShopPart part in parts)
		{
			part.FitToResolution();
		}
	}

	public override void AfterTranslation(Language language, bool firstTime)
	{
		foreach (ShopPart part in parts)
		{
			part.AfterTranslation(language, firstTime);
		}
	}

	public override void OnLoad()
	{
		Header.HeaderText.Text = LanguageManager.Instance.Text[Sheet.Interface, 890];
		foreach (ShopPart part in parts)
		{
			part.OnLoad();
		}
	}

	/// <summary>Switches to the page of the submenu that is entered, leaving the one shown before.</summary>
	public void Update()
	{
		ShopPart entered = System.Array.Find(parts ?? new ShopPart[0], part => part.GetMenu() != null && part.GetMenu().gameObject.activeInHierarchy);
		if (entered != currentPart && entered != null)
		{
			if (currentPart != null)
			{
				currentPart.Leave();
			}
			currentPart = entered;
			currentPart.SwitchTo();
		}
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element == Header.BackButton && evt.Type == MenuEventType.Special && evt.SpecialValue == (int)DragonButton.Action.ButtonUp)
		{
			CardMenuHelper.MainMenu.Enter();
			return;
		}
		// A tab enters the page of the submenu it is named after.
		if (element.transform.parent == Tabs.transform && evt.Type == MenuEventType.Special && evt.SpecialValue == Button.SPECIAL_EVENT_CLICK)
		{
			CardMenuHelper.MarketplaceMenu.GetSubmenu(element.name).Enter();
			return;
		}
		if (currentPart != null)
		{
			currentPart.OnMenuEvent(element, evt);
		}
	}
}
