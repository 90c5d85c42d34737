using System.Linq;
using UnityEngine;

/// <summary>
/// The card album (the menu CardMenuHelper.CardAlbum): a gallery of the player's cards, its filters and the avatar,
/// shared by the album's parts (its submenus, such as ForgeMenu and CardFusionMenu). Entering a submenu (a tap on the
/// part's tab) makes its part current: the part gets the menu's hooks and events, and the gallery shows its cards.
/// </summary>
public class CardAlbumMenu : MenuEventCallback
{
	/// <summary>Seconds that the album's parts take to come in.</summary>
	public float MenuInTransitionTime = 0.3f;

	public CardAlbumGallery Gallery;

	public CardAlbumFilters Filters;

	public AvatarPart Avatar;

	/// <summary>The album's header, whose back button returns to the city.</summary>
	public MenuHeader Header;

	private CardAlbumPart current;

	/// <summary>A tab for each part: a tap enters the part's submenu.</summary>
	private readonly System.Collections.Generic.Dictionary<RectangleButton, CardAlbumPart> tabs = new System.Collections.Generic.Dictionary<RectangleButton, CardAlbumPart>();

	public TouchMenuManager MenuManager
	{
		get { return GetComponent<TouchMenuManager>(); }
	}

	private CardAlbumPart[] Parts
	{
		get { return GetComponentsInChildren<CardAlbumPart>(true); }
	}

	public override void Initialize()
	{
		Avatar = AvatarPart.CreateAvatarPart(true, true, 1f, true, AvatarPartBar.ContentType.Nick, AvatarPartBar.ContentType.VirtualGoods);
		Avatar.transform.parent = transform;
		Avatar.SetCurrentUser();
		Header = MenuHeader.Create();
		Header.transform.parent = transform;
		// In front of the gallery, which takes the touches over the top of the screen.
		Header.transform.localPosition = new Vector3(0f, 0f, -2f);
		Header.HelpButton.gameObject.SetActive(false);
		Header.QuickMenuButton.gameObject.SetActive(false);
		foreach (CardAlbumPart part in Parts)
		{
			part.Initialize();
			tabs.Add(RectangleButton.Create(transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.M), part);
		}
		// The decraft of the album's cards (DecraftMenu.ShowDecraftMenu) opens over the album.
		if (DecraftMenu.Instance == null)
		{
			MainManager.CreateDynamicMenu("DecraftMenu");
			// Closed until it is shown; DecraftMenu.Instance keeps the menu found while it is active.
			DecraftMenu.Instance.gameObject.SetActive(false);
		}
	}

	public override void FitToResolution(bool firstTime)
	{
		Avatar.FitToResolution(AvatarPart.Mode.MenuBottom);
		Header.FitToResolution();
		Gallery.FitTouchboxToVisiblePart();
		foreach (CardAlbumPart part in Parts)
		{
			part.FitToResolution();
		}
		int index = 0;
		foreach (RectangleButton tab in tabs.Keys)
		{
			index++;
			PositionHelper.AdjustElement(tab.gameObject, PositionHelper.Center, MenuCamera, new Vector3(index / (tabs.Count + 1f), 0.96f, 0f), Axis.X, Axis.Y);
			tab.transform.localPosition = tab.transform.localPosition.getWithZ(-0.5f);
		}
	}

	public override void AfterTranslation(Language language, bool firstTime)
	{
		foreach (CardAlbumPart part in Parts)
		{
			part.AfterTranslation(language, firstTime);
		}
		foreach (System.Collections.Generic.KeyValuePair<RectangleButton, CardAlbumPart> tab in tabs)
		{
			tab.Key.SetText(LanguageManager.Instance.Text[Sheet.Interface, tab.Value.TabTextId]);
		}
	}

	public override void OnLoad()
	{
		EmplaceCameraToCurrentMenu();
		Header.HeaderText.Text = LanguageManager.Instance.Text[Sheet.Interface, 892];
		foreach (CardAlbumPart part in Parts)
		{
			part.OnLoad();
		}
		current = null;
		UpdateCurrentPart();
	}

	public override void OnUnload()
	{
		if (current != null)
		{
			current.Leave(null, true);
		}
		current = null;
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		RectangleButton tab = element as RectangleButton;
		if (tab != null && tabs.ContainsKey(tab) && evt.Type == MenuEventType.Special && evt.SpecialValue == (int)DragonButton.Action.ButtonUp)
		{
			tabs[tab].GetComponent<SubmenuEntry>().Enter();
			return;
		}
		if (element == Header.BackButton && evt.Type == MenuEventType.Special && evt.SpecialValue == (int)DragonButton.Action.ButtonUp)
		{
			CardMenuHelper.MainMenu.Enter();
			return;
		}
		if (current != null)
		{
			current.OnMenuEvent(element, evt);
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back)
		{
			CardMenuHelper.MainMenu.Enter();
		}
	}

	void Update()
	{
		UpdateCurrentPart();
	}

	/// <summary>Shows the card in the zoom, with the title.</summary>
	public void ZoomCard(Card card, string title)
	{
		ZoomMenu.Instance.StartZoom(title, new CardData[] { card.Data }, 0, CardSpecialAction.None);
	}

	/// <summary>The end of a decraft from the zoom: the profile is saved and the part shows the album anew.</summary>
	public void OnDecraftFinished(bool defused, CardData beforeDefusion, CardData afterDefusion)
	{
		if (!defused)
		{
			return;
		}
		object lockObj = new object();
		Loading.Instance.Show(lockObj, 3);
		PlayerInfoSynchronizer.Synchronize(delegate()
		{
			if (current != null)
			{
				current.ResetGalleryImmediately();
			}
			Loading.Instance.Hide(lockObj);
		});
	}

	/// <summary>Puts a dragged card back into its gallery cell; a card whose cell is gone goes back to CardManager.</summary>
	public void ReturnCardToGallery(Card card, int column, int row)
	{
		card.Top = false;
		CardAlbumElement cell = column >= 0 && column < Gallery.ColumnsCount ? Gallery.GetCellElement(column, row) as CardAlbumElement : null;
		if (cell == null || cell.cardGraphic != card)
		{
			CardManager.Instance.PushCard(card);
			return;
		}
		card.transform.parent = cell.transform;
		card.transform.localPosition = new Vector3(0f, 0f, -0.1f);
	}

	/// <summary>The part of the active submenu becomes current: the one before leaves, the new one comes in.</summary>
	private void UpdateCurrentPart()
	{
		CardAlbumPart active = Parts.FirstOrDefault(part => part.gameObject.activeSelf);
		if (active == current || !MenuManager.IsActive)
		{
			return;
		}
		if (current != null)
		{
			current.Leave(null, true);
		}
		current = active;
		if (current != null)
		{
			Gallery.Listener = current.GetGalleryListener();
			current.SwitchTo(null, true);
			// A part may leave the album as it comes in (ForgeMenu for an unclaimed forge result): the album's unload has no part then.
			if (current != null)
			{
				current.ResetGalleryImmediately();
			}
		}
	}
}
