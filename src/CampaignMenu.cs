using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The campaign (menu "SingleplayerMenu"): a row for each mission of the configuration's chapters, with its title and
/// opponent, whether it is won (its stars), open or closed; a mission is open when the ones before it are won (the
/// campaign progress in the profile). A tap on an open mission plays it against the computer. The header's back
/// button and the Back key return to the city.
/// </summary>
public class CampaignMenu : MenuEventCallback
{
	public MenuHeader Header;

	private readonly List<Button> missionButtons = new List<Button>();
	private readonly List<int[]> missionKeys = new List<int[]>();
	private TextMesh resultText;

	/// <summary>The mission (chapter, 1-based mission) that EnterCampaignMenu asked for, marked in the list.</summary>
	public static int[] FocusedMission;

	public override void Initialize()
	{
		Header = MenuHeader.Create();
		Header.transform.parent = transform;
		Header.transform.localPosition = new Vector3(0f, 3.6f, -1f);
		Header.HelpButton.gameObject.SetActive(false);
		Header.QuickMenuButton.gameObject.SetActive(false);
		float y = 2.4f;
		List<int> chapters = new List<int>(CampaignInterface.GetAllChapters().Keys);
		chapters.Sort();
		foreach (int chapter in chapters)
		{
			for (int i = 0; i < CampaignInterface.GetAllChapters()[chapter].Missions.Count; i++)
			{
				Button button = new GameObject("Mission" + chapter + "_" + (i + 1)).AddComponent<Button>();
				button.transform.parent = transform;
				button.transform.localPosition = new Vector3(0f, y, 0f);
				button.TouchBoxWidth = 8f;
				button.TouchBoxHeight = 0.8f;
				GameGuiSlot.CreateText("Text", button.transform, Vector3.zero).characterSize = 0.3f;
				missionButtons.Add(button);
				missionKeys.Add(new int[] { chapter, i });
				y -= 1f;
			}
		}
		resultText = GameGuiSlot.CreateText("Result", transform, new Vector3(0f, y - 0.5f, 0f));
		resultText.characterSize = 0.3f;
	}

	public override void OnLoad()
	{
		Header.HeaderText.Text = LanguageManager.Instance.Text[Sheet.Interface, 891];
		for (int n = 0; n < missionButtons.Count; n++)
		{
			int chapter = missionKeys[n][0], mission = missionKeys[n][1];
			MissionData data = MissionsInterface.GetMissionById(CampaignInterface.GetAllChapters()[chapter].Missions[mission]);
			int progress = CampaignHelper.GetProgress(chapter, mission);
			string state = progress > 0 ? new string('*', progress) : IsOpen(chapter, mission) ? "open" : "closed";
			bool focused = FocusedMission != null && FocusedMission[0] == chapter && FocusedMission[1] == mission + 1;
			missionButtons[n].GetComponentInChildren<TextMesh>().text = (focused ? "> " : string.Empty) + chapter + "." + (mission + 1) + " " + data.Name + " - " + data.OpponentName + " (" + state + ")";
		}
		resultText.text = CampaignGameComponent.LastResult ?? string.Empty;
		CampaignGameComponent.LastResult = null;
	}

	/// <summary>Whether the mission can be played: it is won or open, or the ones before it are won.</summary>
	public static bool IsOpen(int chapter, int mission)
	{
		int nextChapter, nextMission;
		CampaignHelper.NextAvaliableMission(out nextChapter, out nextMission);
		return CampaignHelper.GetProgress(chapter, mission) >= 0 || (chapter == nextChapter && mission == nextMission);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element == Header.BackButton && evt.Type == MenuEventType.Special && evt.SpecialValue == (int)DragonButton.Action.ButtonUp)
		{
			CardMenuHelper.MainMenu.Enter();
			return;
		}
		int n = missionButtons.IndexOf(element as Button);
		if (n >= 0 && evt.Type == MenuEventType.Release && IsOpen(missionKeys[n][0], missionKeys[n][1]))
		{
			StartMission(missionKeys[n][0], missionKeys[n][1]);
		}
	}

	public override void OnUncaughtEvent(MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Back)
		{
			CardMenuHelper.MainMenu.Enter();
		}
	}

	/// <summary>
	/// Plays the mission (chapter from 1, mission from 0) against the computer: the player's chosen deck, each side's
	/// HP, the opponent's avatar, name and first hand (its cards first on its stack, which is then not shuffled), the
	/// mission's deck for the computer; CampaignGameComponent grants the result.
	/// </summary>
	public static void StartMission(int chapter, int mission)
	{
		if (!CardMenuHelper.HasCorrectDeck())
		{
			return;
		}
		MissionData data = MissionsInterface.GetMissionById(CampaignInterface.GetAllChapters()[chapter].Missions[mission]);
		GameOptions options = new GameOptions();
		options.Components.Add(new GameDebug());
		options.Players[0] = new LocalPlayer();
		options.Players[1] = new LocalPlayer();
		options.CardValueCalculation[1] = CardValueCalculationMode.ReplaceWithCampaignValue;
		options.Interfaces[0] = new GuiPlayerInterface();
		options.Interfaces[1] = new AIInterface();
		options.Cards[0] = UserInterface.CurrentUser.ChoosenDeck.Cards.ConvertAll(card => card.Clone()).ToArray();
		List<int> deck = new List<int>(CardsListsInterface.GetCardListByID(data.Decks[0]).cardsIds);
		List<CardData> opponentCards = new List<CardData>();
		foreach (int id in data.FirstOpponentHand)
		{
			deck.Remove(id);
			opponentCards.Add(CardsInterface.GetCardById(id).Clone());
		}
		opponentCards.AddRange(deck.ConvertAll(id => CardsInterface.GetCardById(id).Clone()));
		options.Cards[1] = opponentCards.ToArray();
		options.ShuffleCards[1] = data.FirstOpponentHand.Count == 0;
		options.Users[0] = UserInterface.CurrentUser;
		options.Users[1] = new User();
		options.Users[1].Nick = data.OpponentName;
		options.Users[1].AvatarID = data.OpponentAvatar;
		options.Users[1].Experience = data.OpponentExperience;
		options.HP[0] = data.PlayerHP;
		options.HP[1] = data.OpponentHP;
		options.Logic = new GameLogic();
		options.Randomizer = new StandardLogicRandomizer();
		options.Processor = new MessageProcessor();
		options.ProcessorInterface = new GuiMessageProcessorInterface();
		options.DevicePlayer = 0;
		options.CurrentGameType = GameType.Mission;
		options.CreateGraphic = true;
		options.Components.Add(new CampaignGameComponent(chapter, mission, data));
		options.Components.Add(new AutoClaimGameOver());
		GameScene.Instance.StartGame(options, false, true);
	}
}

/// <summary>
/// A campaign match's result: a won mission is marked in the campaign progress by its stars (the reward HP steps the
/// player's HP left reaches, at least one), the reward of the highest step reached and the balance's campaign gold and
/// experience (base and stars for a first win, the grind amounts for a won mission played again) are granted, and the
/// profile is saved. A lost match grants nothing. LastResult tells the campaign menu what the match gave.
/// </summary>
public class CampaignGameComponent : GameComponent
{
	private int chapter;
	private int mission;
	private MissionData data;

	/// <summary>The result and rewards of the last mission played, until the campaign menu shows them.</summary>
	public static string LastResult;

	public CampaignGameComponent(int chapter, int mission, MissionData data)
	{
		this.chapter = chapter;
		this.mission = mission;
		this.data = data;
	}

	public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
		int opponent = 1 - game.Options.DevicePlayer;
		QuestInterface.AddQuestProgress(QuestType.DealXDamageTotal, Mathf.Max(game.Options.HP[opponent] - game.Data.Players[opponent].HP, 0));
		if ((int)result != game.Options.DevicePlayer)
		{
			LastResult = result == GameResult.Draw ? "Draw" : "Defeat";
			return;
		}
		Balance balance = BalanceInterface.GetCurrentBalance();
		int hpLeft = game.Data.Players[game.Options.DevicePlayer].HP;
		int step = -1;
		for (int i = 0; i < data.StarSteps.Length; i++)
		{
			if (hpLeft >= data.StarSteps[i])
				step = i;
		}
		int stars = Mathf.Max(step + 1, 1);
		int progress = CampaignHelper.GetProgress(chapter, mission);
		User user = UserInterface.CurrentUser;
		long gold = user.Gold, shards = user.Shards, experience = user.Experience;
		if (progress > 0)
		{
			if (user.goldCap.AddEarnedGold(balance.GOLD_CAMPAIGN_GRIND_WIN))
				user.Gold += balance.GOLD_CAMPAIGN_GRIND_WIN;
			user.Experience += balance.EXPERIENCE_CAMPAIGN_GRIND_WIN;
		}
		else
		{
			int[] starGold = { balance.GOLD_CAMPAIGN_WIN_ONE_STAR, balance.GOLD_CAMPAIGN_WIN_TWO_STARS, balance.GOLD_CAMPAIGN_WIN_THREE_STARS };
			int[] starExperience = { balance.EXPERIENCE_CAMPAIGN_WIN_ONE_STAR, balance.EXPERIENCE_CAMPAIGN_WIN_TWO_STARS, balance.EXPERIENCE_CAMPAIGN_WIN_THREE_STARS };
			if (user.goldCap.AddEarnedGold(balance.GOLD_CAMPAIGN_WIN_BASE + starGold[stars - 1]))
				user.Gold += balance.GOLD_CAMPAIGN_WIN_BASE + starGold[stars - 1];
			user.Experience += balance.EXPERIENCE_CAMPAIGN_WIN_BASE + starExperience[stars - 1];
		}
		if (step >= 0)
		{
			RewardGiver.AddAwardsToPlayerInfo(new AwardData(new Award[] { AwardsInterface.GetAwardById(data.AwardId[step]) }), true);
		}
		CampaignHelper.UpdateProgress(chapter, mission, Mathf.Max(progress, stars), false);
		int nextChapter, nextMission;
		CampaignHelper.NextAvaliableMission(out nextChapter, out nextMission);
		if (CampaignHelper.GetProgress(nextChapter, nextMission) < 0)
			CampaignHelper.UpdateProgress(nextChapter, nextMission, 0, false);
		QuestInterface.AddQuestProgress(QuestType.EarnXGold, (int)(user.Gold - gold));
		LastResult = "Victory (" + new string('*', stars) + "): +" + (user.Gold - gold) + " gold, +" + (user.Shards - shards) + " shards, +" + (user.Experience - experience) + " experience";
		PlayerInfoSynchronizer.Synchronize((ActionDelegate)null);
	}
}
