using UnityEngine;

/// <summary>
/// Shared component created at start by ApplicationInitializer from its prefab: a menu, hidden until Show opens it
/// over the menu under the camera. Its tab buttons switch tabs, the shown tab gets the other events, and the close
/// button (or Back) closes it back to the menu under it.
/// </summary>
public class PlayerBar : MenuEventCallback
{
	public static PlayerBar Instance { get; private set; }

	/// <summary>The bar's background, which the tabs' contents are sized against.</summary>
	public tk2dSprite Background;

	/// <summary>The name of the tab the bar shows ("Tab2", "Tab3"...); empty while it shows none.</summary>
	public string CurrentTab;

	/// <summary>One button a tab, named as the tab it shows ("Tab2", "Tab3"), with its title in a child Text.</summary>
	public Button[] TabButtons;

	public Button CloseButton;

	/// <summary>Where the gold cap's panel (GoldLimitElements) shows while the cap is reached.</summary>
	public tk2dSprite GoldLimitBox;

	private GoldLimitElements goldLimit;

	void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
	}

	/// <summary>Opens the bar on its current tab for the avatar's player, then calls onShown.</summary>
	public void Show(AvatarPart avatar, ActionDelegate onShown)
	{
		if (!MainMenuManager.Instance.Menus.ContainsKey(name))
		{
			MainMenuManager.Instance.AddMenu(GetComponent<TouchMenuManager>());
		}
		EmplaceCurrentMenuToCamera();
		MainMenuManager.Instance.AddActiveMenu(name);
		ShowGoldLimit();
		// A bar closed before opens again on the tab it showed.
		MoveToTab(string.IsNullOrEmpty(CurrentTab) ? closedTab : CurrentTab);
		if (onShown != null)
		{
			onShown();
		}
	}

	/// <summary>Switches the bar to the named tab: the tab left frees its content, the tab shown loads and fills it.</summary>
	public void MoveToTab(string tabName)
	{
		if (shownTab != null)
		{
			shownTab.ReleaseResources();
		}
		CurrentTab = tabName;
		Transform tab = string.IsNullOrEmpty(tabName) ? null : transform.Find(tabName);
		shownTab = tab != null ? tab.GetComponent<PlayerBarTab>() : null;
		foreach (PlayerBarTab each in GetComponentsInChildren<PlayerBarTab>(true))
		{
			each.gameObject.SetActive(each == shownTab);
		}
		if (shownTab != null)
		{
			shownTab.LoadResources();
			shownTab.LoadContent(null);
			shownTab.AfterTranslation(LanguageManager.Instance.CurrentLanguage);
		}
		RetrieveElements();
	}

	/// <summary>
	/// Shows the gold cap's panel while the cap of its window is reached: the video offer at cap X (at cap Y once a
	/// video has raised it), which says so when no video is loaded; hides it otherwise.
	/// </summary>
	private void ShowGoldLimit()
	{
		UserGoldCap cap = UserInterface.CurrentUser.goldCap;
		if (!cap.HasReachedLimitedGoldCap())
		{
			if (goldLimit != null)
			{
				goldLimit.gameObject.SetActive(false);
			}
			return;
		}
		if (goldLimit == null)
		{
			goldLimit = Instantiate(DynamicAssetsManager.Instance.Assets["Components"].Load<GameObject>("GoldLimitElements")).GetComponent<GoldLimitElements>();
			goldLimit.transform.parent = GoldLimitBox.transform;
			goldLimit.transform.localPosition = new Vector3(0, 0, -0.1f);
		}
		goldLimit.gameObject.SetActive(true);
		goldLimit.SetUp(Instantiate(DynamicAssetsManager.Instance.Assets["Rewards"].Load<GameObject>()).GetComponent<GameRewardsCreator>(), !cap.IsVideoAdLoaded());
		goldLimit.FitToBox(cap.GoldCapExtended ? GoldLimitElements.State.GoldLimitY : GoldLimitElements.State.GoldLimitX, GoldLimitBox.gameObject);
	}

	/// <summary>The panel's video offer: plays the video when one is loaded, then shows what it adds (or that none is loaded).</summary>
	private void WatchGoldLimitVideo()
	{
		UserGoldCap cap = UserInterface.CurrentUser.goldCap;
		if (cap.IsVideoAdLoaded())
		{
			cap.PlayVideo();
		}
		goldLimit.HideLastAndShowNext(GoldLimitElements.State.Increase, GoldLimitBox.gameObject);
	}

	/// <summary>The tab shown when the bar was last closed.</summary>
	private string closedTab;

	public void Hide()
	{
		closedTab = CurrentTab;
		MoveToTab(null);
		MainMenuManager.Instance.CloseMenu(name);
	}

	public override void AfterTranslation(Language language, bool firstTime)
	{
		foreach (Button button in TabButtons)
		{
			button.GetComponentInChildren<TextMeshWrapper>().Text = transform.Find(button.name).GetComponent<PlayerBarTab>().GetName();
		}
		if (shownTab != null)
		{
			shownTab.AfterTranslation(language);
		}
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		bool click = evt.Type == MenuEventType.Special && evt.SpecialValue == Button.SPECIAL_EVENT_CLICK;
		if (click && element == CloseButton)
		{
			Hide();
		}
		else if (click && goldLimit != null && element.GetComponentInParent<GoldLimitElements>() == goldLimit)
		{
			WatchGoldLimitVideo();
		}
		else if (click && System.Array.IndexOf(TabButtons, element) >= 0)
		{
			MoveToTab(element.name);
		}
		else if (shownTab != null)
		{
			shownTab.OnMenuEvent(element, evt);
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back)
		{
			Hide();
		}
	}

	/// <summary>The tab whose content is loaded, or null.</summary>
	private PlayerBarTab shownTab;

	public override void Initialize()
	{
		foreach (PlayerBarTab tab in GetComponentsInChildren<PlayerBarTab>(true))
		{
			tab.Initialize();
		}
	}

	// Area E (card album):
	/// <summary>Which way the bar's tabs open from the bar.</summary>
	public enum ExpansionDirection
	{
		Up,
		Down
	}

	public ExpansionDirection Direction;

	/// <summary>Whether the bar shows its tabs.</summary>
	public bool TabsVisible;

	public void SetTabs(bool visible)
	{
		TabsVisible = visible;
	}
}
