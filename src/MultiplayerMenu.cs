using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The arena (CardMenuHelper.MultiplayerMenu): tabs for its submenus RankingMenuTab (a ranked search), CasualMenu
/// (a casual search) and FriendlistMenu (the friends the login loaded; a tap invites one), the state of the search
/// (Status) and its cancel button; a friend's invitation is asked about in a dialog. When the server pairs the player,
/// the match starts (StartOnlineGame).
/// </summary>
public class MultiplayerMenu : MenuEventCallback
{
	public TextMeshWrapper Status;
	public MenuElement CancelButton;
	public MenuElement RankingTab, CasualTab, FriendsTab;
	public MenuElement RankingSearch, CasualSearch;
	public GameObject FriendList;
	public GameObject FriendPrefab;
	/// <summary>The menu's header, made from its prefab with the menu.</summary>
	public MenuHeader Header;

	private readonly Dictionary<MenuElement, User> friendButtons = new Dictionary<MenuElement, User>();
	private GameType searchedType;

	public override void Initialize()
	{
		Header = MenuHeader.Create();
		Header.transform.parent = transform;
		SFSAPIResponses.onRequestResponse += OnInvitation;
	}

	void OnDestroy()
	{
		SFSAPIResponses.onRequestResponse -= OnInvitation;
	}

	/// <summary>A friend's invitation is asked about; accepting it starts the friend game.</summary>
	private void OnInvitation(RequestType type, SFSAPIResponses.SFSAPIResponseErrorCode errorCode, Sfs2X.Entities.Data.SFSObject parameters)
	{
		if (type != RequestType.REQUEST_FRIEND_INVITATION || parameters.GetByte(SFSAPIExtensionInternalKeys.ACTION) != SFSAPIExtensionInternalKeys.MATCHMAKING_ACTION_FRIEND_GAME_STATUS_INVITATION)
		{
			return;
		}
		string friend = parameters.GetUtfString(SFSAPIExtensionInternalKeys.UUID);
		(MainMenuManager.Instance.dialogs[1] as DialogBox).Show("Friend game", parameters.GetUtfString("n") + " invites you to a game.", (DialogWindow dialog, int button) =>
		{
			dialog.Hide();
			searchedType = GameType.Friend;
			SFSAPIRequests.RespondFriendMatchmaking(friend, button == 1 ? SFSAPIRequests.FriendMatchmakingResponse.FRIEND_MATCHMAKING_RESPONSE_ACCEPT : SFSAPIRequests.FriendMatchmakingResponse.FRIEND_MATCHMAKING_RESPONSE_REJECT, 0, OnMatchmaking);
		});
	}

	public override void FitToResolution(bool firstTime)
	{
		Header.FitToResolution();
	}

	/// <summary>The friends list is made anew from the friends the login loaded; the last match's result is shown.</summary>
	public override void OnLoad()
	{
		Header.HeaderText.Text = LanguageManager.Instance.Text[Sheet.Interface, 889];
		foreach (MenuElement button in friendButtons.Keys)
		{
			Destroy(button.gameObject);
		}
		friendButtons.Clear();
		List<User> friends = UserInterface.CurrentUser.FriendList ?? new List<User>();
		for (int i = 0; i < friends.Count; i++)
		{
			GameObject button = Instantiate(FriendPrefab);
			button.transform.parent = FriendList.transform;
			button.transform.localPosition = new Vector3(0f, -0.8f * i, 0f);
			button.GetComponentInChildren<TextMeshWrapper>(true).Text = friends[i].Nick;
			friendButtons[button.GetComponent<MenuElement>()] = friends[i];
		}
		// Back from a match, its result and rewards are shown.
		SetStatus(MultiplayerRewardComponent.LastResult ?? "", false);
		MultiplayerRewardComponent.LastResult = null;
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (evt.Type != MenuEventType.Special || evt.SpecialValue != (int)DragonButton.Action.ButtonUp)
		{
			return;
		}
		if (element == Header.BackButton)
		{
			CardMenuHelper.MainMenu.Enter();
		}
		else if (element == RankingTab)
		{
			CardMenuHelper.MultiplayerMenu.GetSubmenu("RankingMenuTab").Enter();
		}
		else if (element == CasualTab)
		{
			CardMenuHelper.MultiplayerMenu.GetSubmenu("CasualMenu").Enter();
		}
		else if (element == FriendsTab)
		{
			CardMenuHelper.MultiplayerMenu.GetSubmenu("FriendlistMenu").Enter();
		}
		else if (element == RankingSearch)
		{
			Search(GameType.Ranking, null);
		}
		else if (element == CasualSearch)
		{
			Search(GameType.Casual, null);
		}
		else if (friendButtons.ContainsKey(element))
		{
			Search(GameType.Friend, friendButtons[element]);
		}
		else if (element == CancelButton)
		{
			SFSAPIExtensionInternalMatchmaking.PrepareCancelMatchmaking((type, errorCode, parameters) =>
				SetStatus(errorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK ? "Search cancelled." : "Cancel: " + errorCode, false));
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back)
		{
			CardMenuHelper.MainMenu.Enter();
		}
	}

	/// <summary>Starts a search of that kind (for a friend game, inviting the friend) once the deck is correct.</summary>
	private void Search(GameType type, User friend)
	{
		if (!CardMenuHelper.HasCorrectDeck())
		{
			return;
		}
		searchedType = type;
		if (type == GameType.Ranking)
		{
			SFSAPIRequests.StartRankingMatchmaking(OnMatchmaking);
		}
		else if (type == GameType.Casual)
		{
			SFSAPIRequests.StartCasualMatchmaking(OnMatchmaking, -1);
		}
		else
		{
			SFSAPIRequests.StartFriendMatchmaking(friend.UUID, OnMatchmaking);
		}
		SetStatus(friend == null ? "Searching for an opponent..." : "Waiting for " + friend.Nick + "...", true);
	}

	/// <summary>The end of the search: the match starts, or the server's answer is shown.</summary>
	private void OnMatchmaking(SFSMatchmakingResponseData data)
	{
		if (data.ErrorCode == SFSAPIResponses.SFSAPIResponseErrorCode.OK && data.UUID != null)
		{
			SetStatus("Opponent found: " + data.Nick, false);
			StartOnlineGame(data, searchedType, null);
		}
		else if (data.ErrorCode == SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_CANCELED_BY_USER)
		{
			SetStatus("Search cancelled.", false);
		}
		else
		{
			SetStatus(SearchEndText(data), false);
		}
	}

	/// <summary>
	/// The end of a search as the player reads it: a refused invitation (this player's own refusal, or the friend's),
	/// a busy or unreachable friend; another end shows the server's code.
	/// </summary>
	private static string SearchEndText(SFSMatchmakingResponseData data)
	{
		if (data.Parameters != null && data.Parameters.ContainsKey(SFSAPIExtensionInternalKeys.KEY_MATCHMAKING_PARAM_REFUSED_PLAYER))
		{
			return LanguageManager.Instance.Text[Sheet.Interface, 907];
		}
		switch (data.ErrorCode)
		{
			case SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_FRIEND_REFUSED:
				return LanguageManager.Instance.Text[Sheet.Interface, 908].Replace("[X]", data.Parameters.GetUtfString("n"));
			case SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_FRIEND_BUSY:
				return LanguageManager.Instance.Text[Sheet.Interface, 909];
			case SFSAPIResponses.SFSAPIResponseErrorCode.MATCHMAKING_INVITE_FAILED:
				return LanguageManager.Instance.Text[Sheet.Interface, 910];
		}
		return "Search ended: " + data.ErrorCode;
	}

	private void SetStatus(string text, bool searching)
	{
		Status.Text = text;
		CancelButton.gameObject.SetActive(searching);
	}

	/// <summary>
	/// Starts the match that the server paired: this device is the seat the server gave (PlayerNumber), its opponent
	/// a ServerPlayer of the opponent's UUID. Both decks are handed on through the match's connection (SetCards, and
	/// TryGame or the opponent's push) before the game starts through GameScene, with the multiplayer rewards of its
	/// kind, the round timer and, for an event's match, the event's bonus (eventComponent).
	/// </summary>
	public static void StartOnlineGame(SFSMatchmakingResponseData data, GameType type, GameComponent eventComponent)
	{
		int device = data.PlayerNumber;
		CardData[] cards = UserInterface.CurrentUser.ChoosenDeck.Cards.ToArray();
		ServerGameConnection connection = new ServerGameConnection(device, data.UUID, false);
		bool started = false;
		ActionDelegate<CardData[]> start = delegate(CardData[] opponentCards)
		{
			if (started || opponentCards == null)
			{
				return;
			}
			started = true;
			connection.FinishConnection(false);
			GameOptions options = new GameOptions();
			options.Players[device] = new LocalPlayer();
			options.Interfaces[device] = new GuiPlayerInterface();
			options.Players[1 - device] = new ServerPlayer(data.UUID);
			options.Users[device] = UserInterface.CurrentUser;
			options.Users[1 - device] = new User { UUID = data.UUID, Nick = data.Nick, Experience = data.Experience, AvatarID = data.Avatar, Faction = data.Faction, MMRPoints = data.MMR };
			options.Cards[device] = cards;
			options.Cards[1 - device] = opponentCards;
			options.HP[device] = MultiplayerHP(cards);
			options.HP[1 - device] = MultiplayerHP(opponentCards);
			options.Logic = new GameLogic();
			options.Randomizer = new StandardLogicRandomizer();
			options.Processor = new MessageProcessor();
			options.ProcessorInterface = new GuiMessageProcessorInterface();
			options.DevicePlayer = device;
			options.Order = PlayerOrder.FirstPlayer0;
			options.CurrentGameType = type;
			options.CreateGraphic = true;
			options.InitializeTriggersAndActions();
			options.Components.Add(new MultiplayerRewardComponent());
			options.Components.Add(new RoundTimer());
			if (eventComponent != null)
			{
				options.Components.Add(eventComponent);
			}
			GameScene.Instance.StartGame(options, true, true);
		};
		connection.OnCardsFromOpponentArrived += (c, opponentCards) => start(opponentCards);
		connection.StartConnection();
		connection.SetCards(cards);
		connection.TryGame((c, playerCards, opponentCards, result) => start(opponentCards));
	}

	/// <summary>A side's HP in a match against another player: the balance's HpInMultiplier and a bonus for each hero of its deck.</summary>
	private static int MultiplayerHP(CardData[] deck)
	{
		Balance balance = BalanceInterface.GetCurrentBalance();
		return balance.HpInMultiplier + balance.HpBonusPerHeroInDeck * deck.Count(card => card.Type == CardType.Hero);
	}
}
