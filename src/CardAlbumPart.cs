using UnityEngine;

/// <summary>
/// A screen of the card album (a submenu of the CardAlbum menu, such as ForgeMenu): it shares the album's gallery,
/// filters and avatar, and hears the touches of the gallery's cards through its GalleryListener. The album makes a
/// part current when its submenu is entered (SwitchTo) and leaves it when another is (Leave).
/// </summary>
public class CardAlbumPart : MonoBehaviour
{
	/// <summary>What a part does with the touches of the gallery's cards.</summary>
	public class GalleryListener
	{
		public readonly CardBehavior.CardDelegate OnPress;
		public readonly CardBehavior.CardDelegate OnClick;
		public readonly CardBehavior.CardCellDelegate OnPickup;
		public readonly CardBehavior.CardDelegate OnMove;
		public readonly CardBehavior.CardReleaseDelegate OnRelease;

		public GalleryListener(CardBehavior.CardDelegate onPress, CardBehavior.CardDelegate onClick, CardBehavior.CardCellDelegate onPickup, CardBehavior.CardDelegate onMove, CardBehavior.CardReleaseDelegate onRelease)
		{
			OnPress = onPress;
			OnClick = onClick;
			OnPickup = onPickup;
			OnMove = onMove;
			OnRelease = onRelease;
		}
	}

	/// <summary>Seconds that the part takes to fade in or out.</summary>
	private const float FadeTime = 0.2f;

	/// <summary>The part's window.</summary>
	public ContentBox Background;

	public Tooltip HelpTooltip;

	/// <summary>The element that shows the help of the part's button while the button is off.</summary>
	public MenuElement TooltipHelpButton;

	public CardAlbumMenu ParentMenu
	{
		get { return gameObject.GetComponentInAncestor<CardAlbumMenu>(); }
	}

	public AvatarPart Avatar
	{
		get { return ParentMenu.Avatar; }
	}

	/// <summary>The part's action: the avatar in its button form.</summary>
	public BigButton Button
	{
		get { return Avatar.MainButton; }
	}

	public CardAlbumGallery Gallery
	{
		get { return ParentMenu.Gallery; }
	}

	public CardAlbumFilters Filters
	{
		get { return ParentMenu.Filters; }
	}

	public virtual void Initialize()
	{
	}

	/// <summary>The text of the album's tab that enters the part (Sheet.Interface).</summary>
	public virtual int TabTextId
	{
		get { return 0; }
	}

	public virtual void FitToResolution()
	{
	}

	public virtual void AfterTranslation(Language language, bool firstTime)
	{
	}

	public virtual void OnLoad()
	{
	}

	/// <summary>Shows the part (the album's entry to it).</summary>
	public virtual void SwitchTo(ActionDelegate onFinish = null, bool immediate = false)
	{
		SwitchToAnimation(onFinish, immediate);
		SetAvatarPart();
	}

	public virtual void Leave(ActionDelegate onFinish = null, bool immediate = false)
	{
		LeaveAnimation(onFinish, immediate);
	}

	/// <summary>Puts the avatar in the form that the part uses.</summary>
	public virtual void SetAvatarPart()
	{
		Avatar.ChangeButtonToAvatar();
	}

	public virtual void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
	}

	/// <summary>The part's submenu of the album.</summary>
	public virtual Menu GetMenu()
	{
		return GetComponent<Menu>();
	}

	/// <summary>Shows the part's help.</summary>
	public virtual void SwitchHelp()
	{
	}

	public virtual GalleryListener GetGalleryListener()
	{
		return null;
	}

	/// <summary>Fills the gallery with the cards that the part shows.</summary>
	public virtual void ResetGalleryImmediately()
	{
	}

	/// <summary>The player changed the filters.</summary>
	public virtual void OnFilterAction()
	{
	}

	public virtual void OnCardPress(Card card)
	{
	}

	public virtual void OnCardClick(Card card)
	{
	}

	public virtual void OnCardMove(Card card)
	{
	}

	/// <summary>A card leaves the gallery in the player's finger: it is drawn over the rest.</summary>
	public virtual void OnCardPickup(Card card, int column, int row)
	{
		card.Top = true;
	}

	public virtual void OnCardRelease(Card card, int column, int row, DynamicTable table)
	{
		ParentMenu.ReturnCardToGallery(card, column, row);
	}

	/// <summary>
	/// Puts the card into the slot: a temporary album element made from elementPrefab builds the card's graphic, which
	/// moves into the slot before the element is disabled and destroyed; the slot's card hears the part's card handlers.
	/// </summary>
	protected void PutCardInSlot(GameObject elementPrefab, LotteryCardSlot slot, CardData card)
	{
		CardAlbumElement element = Instantiate(elementPrefab).GetComponent<CardAlbumElement>();
		element.transform.parent = transform;
		CardAlbumElementData data = new CardAlbumElementData();
		data.Data = card;
		data.Count = 1;
		data.FullCount = 1;
		data.Status = CardAlbumElementData.CardVisibilityStatus.Own;
		data.Scale = 0.27f;
		element.Initialize(data);
		slot.PutCardToThisSlotImmediately(element.cardGraphic);
		slot.CardBehavior.AttachDelegates(OnCardPress, OnCardClick, OnCardPickup, OnCardMove, OnCardRelease);
		element.gameObject.SetActive(false);
		Destroy(element.gameObject);
	}

	/// <summary>Sizes the window to width by height and puts its bottom at posY of the menu camera's view.</summary>
	protected void FitBaseToResolution(float width, float height, float posY, params Vector3[] ornamentPositions)
	{
		Background.SetSize(width, height);
		PositionHelper.AdjustElement(Background.gameObject, PositionHelper.Bottom, MainMenuManager.Instance.MenuCamera, new Vector3(0.5f, posY, 0f), new Axis[] { Axis.X, Axis.Y });
	}

	protected void SwitchToAnimation(ActionDelegate onFinish, bool immediate)
	{
		Fade(1f, onFinish, immediate);
	}

	protected void LeaveAnimation(ActionDelegate onFinish, bool immediate)
	{
		Fade(0f, onFinish, immediate);
	}

	/// <summary>Keeps the part's shown look (its alpha), for the fades.</summary>
	protected void SaveVisibleAlpha()
	{
		visibleAlpha = 1f;
	}

	protected void SaveInvisibleAlpha()
	{
		invisibleAlpha = 0f;
	}

	private float visibleAlpha = 1f;
	private float invisibleAlpha;

	private void Fade(float alpha, ActionDelegate onFinish, bool immediate)
	{
		float target = alpha > 0f ? visibleAlpha : invisibleAlpha;
		if (immediate)
		{
			GameObjectHelper.SetVisibilityRecursively(Background.gameObject, target);
			if (onFinish != null)
			{
				onFinish();
			}
			return;
		}
		TransformManagerHelper.AnimateFloat(1f - target, target, FadeTime, (float value) => GameObjectHelper.SetVisibilityRecursively(Background.gameObject, value), onFinish);
	}
}
