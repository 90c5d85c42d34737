using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Src.Structs;

/// <summary>
/// The card zoom: shows cards big over the menus, one at a time, with a title and the card's skills (ZoomSkill);
/// a tap or Back closes it and the menu below takes the touches again. Over the card album, a card of the
/// player's album with skills added to it offers the decraft (DecraftMenu.ShowDecraftMenu).
/// </summary>
public class ZoomMenu : MenuEventCallback
{
	/// <summary>The title over the cards.</summary>
	public string Title;

	public TextMeshWrapper TitleText;

	/// <summary>The decraft of the shown card, offered for a card of the album with added skills.</summary>
	public RectangleButton DecraftButton;

	public Card CardObject;

	public ZoomSkill[] Skills = new ZoomSkill[3];

	/// <summary>The card album under the zoom, or null.</summary>
	private CardAlbumMenu album;

	/// <summary>The cards that the zoom goes through, and the one it shows.</summary>
	public CardData[] Cards;
	public int Index;

	/// <summary>What the player can do with the shown card from the zoom.</summary>
	public CardSpecialAction Action;

	/// <summary>The zoom menu, created on first use.</summary>
	public static ZoomMenu Instance
	{
		get
		{
			if (!MainMenuManager.Instance.Menus.ContainsKey("ZoomMenu"))
			{
				MainMenuManager.Instance.CreateDynamicMenu("ZoomMenu");
			}
			return (ZoomMenu)MainMenuManager.Instance.Menus["ZoomMenu"].EventCallback;
		}
	}

	/// <summary>The card shown now.</summary>
	public CardData Card
	{
		get { return Cards[Index]; }
	}

	public void StartZoom(string title, CardData[] cards)
	{
		StartZoom(title, cards, 0, CardSpecialAction.None);
	}

	/// <summary>Opens the zoom on the card at index of cards.</summary>
	public void StartZoom(string title, CardData[] cards, int index, CardSpecialAction action)
	{
		Title = title;
		Cards = cards;
		Index = index;
		Action = action;
		album = MainManager.TopMenu == null ? null : MainManager.TopMenu.GetComponent<CardAlbumMenu>();
		MainManager.AddActiveMenu(name);
	}

	public override void Initialize()
	{
		DecraftButton = RectangleButton.Create(transform, ProcedurallyColoredButton.ColorSet.Green, RectangleButton.Size.L);
		for (int i = 0; i < Skills.Length; i++)
		{
			Skills[i] = ((GameObject)Instantiate(DynamicAssetsManager.Instance.Assets["DecraftMenu"].Load<GameObject>("DecraftZoomSkill"))).GetComponent<ZoomSkill>();
			Skills[i].transform.parent = transform;
			Skills[i].name = "ZoomSkill" + (i + 1);
		}
	}

	public override void AfterTranslation(Language language, bool firstTime)
	{
		DecraftButton.SetText(LanguageManager.Instance.Text[Sheet.Interface, 772]);
	}

	public override void OnLoad()
	{
		EmplaceCurrentMenuToCamera();
		TitleText.Text = Title;
		PositionHelper.AdjustElement(TitleText.gameObject, PositionHelper.Center, MenuCamera, new Vector3(0.5f, 0.95f, 0f), Axis.X, Axis.Y);
		CardObject = CardManager.Instance.PopCard();
		CardObject.SetCardSize(CardSize.Big);
		CardObject.Initialize(Card);
		CardObject.transform.parent = transform;
		CardObject.gameObject.layer = LayerMask.NameToLayer("Menu");
		PositionHelper.AdjustSizePerserveAspect(CardObject.gameObject, MenuCamera, Axis.X, 0.28f, Axis.X, Axis.Y);
		PositionHelper.AdjustElement(CardObject.gameObject, PositionHelper.Top, MenuCamera, new Vector3(0.5f, 0.92f, 0f), Axis.X, Axis.Y);
		List<Skill> skills = CardRenderer.GetSkillsToShow(Card);
		for (int i = 0; i < Skills.Length; i++)
		{
			Skills[i].gameObject.SetActive(i < skills.Count);
			if (i < skills.Count)
			{
				Skills[i].FitToResolution();
				Skills[i].InitializeWithSkill(Card, skills[i], skills.Count);
			}
		}
		ZoomHelper.EmplaceSkills(Skills, skills.Count, 0.3f);
		bool decraft = album != null && UserInterface.CurrentUser.CardsAlbum.Contains(Card) && DeckMessageHelperForKinesis.get_added_skills_from_hero(Card).Count > 0;
		DecraftButton.gameObject.SetActive(decraft);
		PositionHelper.AdjustElement(DecraftButton.gameObject, PositionHelper.Center, MenuCamera, new Vector3(0.5f, 0.08f, 0f), Axis.X, Axis.Y);
		DecraftButton.transform.localPosition = DecraftButton.transform.localPosition.getWithZ(-0.2f);
	}

	public override void OnUnload()
	{
		CardManager.Instance.PushCard(CardObject);
		CardObject = null;
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element == DecraftButton && evt.Type == MenuEventType.Special && evt.SpecialValue == (int)DragonButton.Action.ButtonUp)
		{
			CardData card = Card;
			MainManager.CloseMenu(name);
			DecraftMenu.Instance.ShowDecraftMenu(album.Avatar, card, album.OnDecraftFinished);
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Release || evt.Type == MenuEventType.Back)
		{
			MainManager.CloseMenu(name);
		}
	}

	/// <summary>Opens the zoom on card among the cards shown; the tavern's and the offers' calls pass no handlers.</summary>
	public void StartZoom(string title, Card[] cards, Card card, CardSpecialAction action, params ActionDelegate[] handlers)
	{
		StartZoom(title, System.Array.ConvertAll(cards, c => c.Data), System.Array.IndexOf(cards, card), action);
	}
}
