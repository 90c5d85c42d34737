/*
 * Drives the tavern's quest tab, daily quests, follower-free event ranking and card-pick tiers
 * through the game's interfaces and through taps on its menus, then checks gold, points, tier and
 * claim flags and what the server reports. The constructor reads the build configuration and
 * starts the game, and the helpers EnterTavern, EnterCity, StartDailyQuests and
 * StartDailyQuestsWithTheCardPicksPoints bring the scene to a known point, each waiting frames and
 * asserting that the engine logged no exception. Server replies and animations finish only while
 * frames run, so each action is followed by Engine.Frames before its result is checked. Tests
 * about persistence call Engine.Reset and then StartGame, so the checks after it only see what
 * outlived the reset.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The tavern from the start against the server stand-in: the quest tab (the configuration's quests, their claims
/// and their state in the profile), the daily quests (the tab, the 24-hour cycle, the rewards track and its card
/// pick) and the tournament event (sign-up, the server's ranking, start and end).
/// </summary>
public class TavernTests : SceneTest
{
	/// <summary>
	/// xUnit creates a new instance of the class for every fact, so each test gets its own Server.
	/// The field initializer runs before the constructor body, so the server exists before the game
	/// starts.
	/// </summary>
	private readonly Server server = Server.Start();

	/// <summary>
	/// The configuration is read before StartGame creates the start scene, so the game starts with
	/// it already loaded.
	/// </summary>
	public TavernTests()
	{
		BuildConfig.ReadFromFile();
		StartGame();
	}

	/// <summary>
	/// Also used after Engine.Reset to start the game a second time. The server field is left as it
	/// is, so the second start uses the same Server instance as the first.
	/// </summary>
	private void StartGame()
	{
		StartScene.Create();
		Engine.Frames(10);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// Creates the Tavern menu and enters the named submenu; these tests pass "QuestMenu" or
	/// "EventsMenu". Ten frames let the submenu build before the caller looks for its objects.
	/// </summary>
	private static void EnterTavern(string submenu)
	{
		MainMenuManager.Instance.CreateDynamicMenu("Tavern");
		CardMenuHelper.Tavern.GetSubmenu(submenu).Enter();
		Engine.Frames(10);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>Enters the city, which shows the daily task window once a cycle; returns that window, if any.</summary>
	private static DailyTaskWindow EnterCity()
	{
		// Twenty frames give the window time to open. FindObjectOfType skips inactive objects, so
		// a null result means the window was not shown, and the tests use that to check it stays
		// closed.
		CardMenuHelper.MainMenu.Enter();
		Engine.Frames(20);
		return Object.FindObjectOfType<DailyTaskWindow>();
	}

	[Fact]
	public void TheQuestTabListsTheQuestsInProgressAndATapOnOneClaimsItFromItsPage()
	{
		// Progress of 500 finishes the first current quest, as the "500/500" text checked below
		// shows.
		QuestInterface.IncreaseProgressOfQuest(QuestInterface.GetCurrentQuests()[0], 500);
		int gold = UserInterface.CurrentUser.Gold;

		EnterTavern("QuestMenu");
		QuestTable table = Object.FindObjectOfType<QuestTable>();
		List<DynamicTableElement> rows = table.GetCurrentlyCreatedElements();
		// Rows follow the current quests in order, so three rows are expected with the earn-gold
		// quest first.
		Assert.Equal(new[] { QuestType.EarnXGold, QuestType.ReachLeagueX, QuestType.DealXDamageTotal }, rows.ConvertAll(r => ((QuestTableElement)r).GetQuestData().Type).ToArray());
		Assert.Equal("500/500", ((QuestTableElement)rows[0]).ProgressBar.ProgressText.Text);

		// Tapping the row opens the quest's details page, and a finished quest must show its claim
		// button there.
		Tap(rows[0].gameObject);
		Engine.Frames(20);
		QuestDetailsPage page = Object.FindObjectOfType<QuestDetailsPage>();
		Assert.True(page.ClaimButton.gameObject.activeInHierarchy);
		Tap(page.ClaimButton.gameObject);
		Engine.Frames(20);

		Assert.Empty(Engine.Exceptions);
		// The claim pays 100 gold.
		Assert.Equal(gold + 100, UserInterface.CurrentUser.Gold);
		// The earn-gold quest leaves the table and OwnXCards joins at the end, so the table still
		// holds three rows.
		Assert.Equal(new[] { QuestType.ReachLeagueX, QuestType.DealXDamageTotal, QuestType.OwnXCards }, table.GetCurrentlyCreatedElements().ConvertAll(r => ((QuestTableElement)r).GetQuestData().Type).ToArray());
	}

	[Fact]
	public void AFinishedQuestIsClaimedForItsAwardAndTheNextQuestOfThePathJoinsAfterARestart()
	{
		List<QuestData> quests = QuestInterface.GetCurrentQuests();
		Assert.Equal(new[] { QuestType.EarnXGold, QuestType.ReachLeagueX, QuestType.DealXDamageTotal }, quests.ConvertAll(q => q.Type).ToArray());
		QuestData earnGold = quests[0];
		int gold = UserInterface.CurrentUser.Gold;

		QuestInterface.IncreaseProgressOfQuest(earnGold, 500);
		bool claimed = false;
		// The callback gets the server's answer, which only arrives while frames run, so claimed
		// is read after Engine.Frames.
		QuestInterface.ClaimPrize(earnGold, success => claimed = success);
		Engine.Frames(5);

		Assert.True(claimed);
		Assert.Equal(gold + 100, UserInterface.CurrentUser.Gold);
		// Simulated restart: gold, the claimed flag of the general group's first quest, and the
		// path's next quest must all come back from the stored profile.
		Engine.Reset();
		StartGame();
		Assert.Equal(gold + 100, UserInterface.CurrentUser.Gold);
		Assert.True(QuestInterface.GetQuestCollectionForQuestGroup(QuestGroup.General).GetQuestsList()[0].IsClaimed);
		Assert.Equal(new[] { QuestType.ReachLeagueX, QuestType.DealXDamageTotal, QuestType.OwnXCards }, QuestInterface.GetCurrentQuests().ConvertAll(q => q.Type).ToArray());
	}

	[Fact]
	public void AClaimOfAnUnfinishedOrClaimedQuestIsRefused()
	{
		QuestData quest = QuestInterface.GetCurrentQuests()[0];
		int gold = UserInterface.CurrentUser.Gold;
		var results = new List<bool>();

		// Before any progress the first claim is refused.
		QuestInterface.ClaimPrize(quest, results.Add);
		// Progress of MaxProgress finishes the quest, so this second claim succeeds and pays 100
		// gold.
		QuestInterface.IncreaseProgressOfQuest(quest, quest.MaxProgress);
		QuestInterface.ClaimPrize(quest, results.Add);
		Engine.Frames(5);
		// No frames run after this third claim, yet its false is already in the list when the
		// assertion runs. So an already claimed quest is refused at once, without waiting for the
		// server. The gold check proves the second claim paid only once.
		QuestInterface.ClaimPrize(quest, results.Add);

		Assert.Equal(new[] { false, true, false }, results);
		Assert.Equal(gold + 100, UserInterface.CurrentUser.Gold);
	}

	/// <summary>
	/// Only tests that call this have daily quests, because the constructor does not start them.
	/// </summary>
	private void StartDailyQuests()
	{
		DailyQuestInterface.InitDailyQuestsFirstTime();
		Engine.Frames(10);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AReachedTierPaysItsAwardAndTheDailyStateSurvivesARestart()
	{
		StartDailyQuests();
		List<DailyQuestData> quests = DailyQuestInterface.GetCurrentDailyQuests();
		// The three daily slots come in the order Easy, Normal, Hard.
		Assert.Equal(new[] { DailyQuestType.Easy, DailyQuestType.Normal, DailyQuestType.Hard }, quests.ConvertAll(q => q.Type).ToArray());
		DailyQuestData easy = quests[0];
		int gold = UserInterface.CurrentUser.Gold;

		QuestInterface.IncreaseProgressOfQuest(easy.GetQuestData(), easy.GetMaxProgress());
		DailyQuestInterface.ClaimDailyQuest(easy);
		Engine.Frames(5);

		Assert.True(easy.IsClaimed());
		// Finishing and claiming the easy quest pays 50 gold and 10 points.
		Assert.Equal(gold + 50, UserInterface.CurrentUser.Gold);
		Assert.Equal(10, DailyQuestInterface.PointsClaimed);
		DailyQuestRewardsTier first = DailyQuestInterface.GetCurrentRewardsCycle().OrderedTiers[0];
		// Ten points are enough for the first rewards tier but not for the second.
		Assert.True(first.CanBeClaimed);
		Assert.False(DailyQuestInterface.GetCurrentRewardsCycle().OrderedTiers[1].CanBeClaimed);

		DailyQuestInterface.ClaimRewardsTier(first);
		Engine.Frames(5);

		// The first tier adds another 100 gold, for 150 in total over the starting gold.
		Assert.Equal(gold + 150, UserInterface.CurrentUser.Gold);
		Assert.True(first.IsClaimed);
		// After the restart the 10 points and the easy quest's claimed flag must be loaded again.
		Engine.Reset();
		StartGame();
		Assert.Equal(10, DailyQuestInterface.PointsClaimed);

		Assert.True(DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Easy).IsClaimed());
	}

	[Fact]
	public void AfterTwentyFourHoursTheCycleDrawsNewQuestsOnTheSameGrid()
	{
		StartDailyQuests();
		User user = UserInterface.CurrentUser;
		int[] before = DailyQuestInterface.GetCurrentDailyQuests().ConvertAll(q => q.GetQuestData().EditorId).ToArray();
		// Setting the begin time 25 hours back puts the cycle past its 24 hours.
		System.DateTime begin = user.DailyQuestsBeginTime.AddHours(-25);
		user.DailyQuestsBeginTime = begin;
		// Marked as seen so the test can check that the new cycle clears the flag.
		user.HasSeenDailyQuestsToday = true;

		DailyQuestInterface.Reset();
		Engine.Frames(10);

		Assert.Empty(Engine.Exceptions);
		int[] after = DailyQuestInterface.GetCurrentDailyQuests().ConvertAll(q => q.GetQuestData().EditorId).ToArray();
		// Every one of the three slots must get a quest with a different editor id than before.
		Assert.All(new[] { 0, 1, 2 }, i => Assert.NotEqual(before[i], after[i]));
		// The begin time moves forward by exactly 24 hours, not to the present. Starting from B,
		// it is set to B − 25 h and ends at B − 1 h, so cycles stay on the same 24-hour grid.
		Assert.Equal(begin.AddHours(24), user.DailyQuestsBeginTime);
		Assert.False(user.HasSeenDailyQuestsToday);
	}

	[Fact]
	public void AnUnfinishedDailyQuestIsNotClaimed()
	{
		StartDailyQuests();
		DailyQuestData easy = DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Easy);
		int gold = UserInterface.CurrentUser.Gold;

		// Claiming a daily quest with no progress changes nothing: it stays unclaimed, with no
		// gold and no points.
		DailyQuestInterface.ClaimDailyQuest(easy);
		Engine.Frames(5);

		Assert.False(easy.IsClaimed());
		Assert.Equal(gold, UserInterface.CurrentUser.Gold);
		Assert.Equal(0, DailyQuestInterface.PointsClaimed);
	}

	[Fact]
	public void OnceTheDailyQuestsStartedTheCityShowsThemInTheDailyTaskWindowOnceACycleAlsoAfterARestartAndItsCrossClosesIt()
	{
		StartDailyQuests();
		// LeaveTutorialBook comes from the base class and is called before entering the city in
		// each city test.
		LeaveTutorialBook();
		DailyTaskWindow window = EnterCity();
		DynamicTable carousel = window.GetComponentInChildren<DailyTaskScroll>().GetComponent<DynamicTable>();
		// The carousel holds one element per current daily quest, in the same order.
		Assert.Equal(DailyQuestInterface.GetCurrentDailyQuests(), carousel.GetCurrentlyCreatedElements().ConvertAll(e => ((DailyQuestTableElementData)e.Data).dailyQuestData));
		// Its title wraps to the box, on one line, not to the box before the window sized it (a word a line).
		Assert.Equal(LanguageManager.Instance.Text[Sheet.Interface, 777], window.transform.Find("ContentBox/BoxContent/TitleNewBadge/TitleText").GetComponent<TextMeshWrapper>().Text);
		// The centred quest's rewards row lies in its cell, and its texts read at 12 px or more (they were 8 px high).
		Transform cell = carousel.GetCellElement(1, 0).GetComponentInChildren<CutFrame>().transform;
		// The cell's own renderer gives the frame. Each renderer under Rewards must lie within its
		// left and right edges.
		Bounds frame = cell.GetComponent<Renderer>().bounds;
		foreach (Renderer part in cell.Find("Rewards").GetComponentsInChildren<Renderer>())
			Assert.True(part.bounds.min.x >= frame.min.x && part.bounds.max.x <= frame.max.x);
		// Text height is measured in screen pixels by projecting the top and bottom of each text's
		// bounds through the menu camera.
		Camera camera = MainMenuManager.Instance.MenuCamera;
		foreach (TextMesh text in cell.GetComponentsInChildren<TextMesh>())
			Assert.True(camera.WorldToScreenPoint(text.GetComponent<Renderer>().bounds.max).y - camera.WorldToScreenPoint(text.GetComponent<Renderer>().bounds.min).y >= 12f);

		// Tap with 30 frames so the close animation ends before the menu's state is read.
		Tap(window.transform.Find("CloseButton").gameObject, 30);
		Assert.False(MainMenuManager.Instance.Menus[window.name].IsActive);
		Engine.Reset();
		StartGame();
		// After the restart the window must not open again, because the seen flag outlived the
		// reset.
		LeaveTutorialBook();
		Assert.Null(EnterCity());
		// A round trip through the tavern's quest menu and back must not bring the window back
		// either.
		EnterTavern("QuestMenu");
		DailyTaskWindow again = EnterCity();

		Assert.Empty(Engine.Exceptions);
		Assert.Null(again);
		Assert.True(UserInterface.CurrentUser.HasSeenDailyQuestsToday);
	}

	[Fact]
	public void ADragLeftOnTheDailyTaskWindowsCarouselCentresTheNextQuestWhereTheCarouselStands()
	{
		StartDailyQuests();
		LeaveTutorialBook();
		DynamicTable carousel = EnterCity().GetComponentInChildren<DailyTaskScroll>().GetComponent<DynamicTable>();
		// The carousel's centre in screen coordinates is the drag's start and the point the next
		// quest must reach.
		Vector3 centre = MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(carousel.transform.position);

		// A 100-pixel drag to the left in 10 steps. The loop runs frames until every queued step
		// is played, and 30 more frames let the carousel settle.
		Input.Drag(new Vector2(centre.x, centre.y), new Vector2(centre.x - 100, centre.y), 10);
		while (Input.HasQueuedInput) Engine.Frame();
		Engine.Frames(30);

		Assert.Empty(Engine.Exceptions);
		// The hard quest, the next one, stands where the normal one stood: in the middle, at the carousel's height.
		Vector3 hard = MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(carousel.GetCellElement(2, 0).transform.position);
		Assert.Equal(centre.x, hard.x, 0.5f);
		Assert.Equal(centre.y, hard.y, 0.5f);
	}

	[Fact]
	public void TheDailyTaskWindowsGoLeavesOnlyTheTavernOnItsQuestMenu()
	{
		StartDailyQuests();
		LeaveTutorialBook();
		DailyTaskWindow window = EnterCity();

		// The Go button must close both the window and the main menu and leave only the tavern, on
		// its quest submenu.
		Tap(window.transform.Find("GoButton").gameObject, 30);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal("Tavern", MainMenuManager.Instance.TopMenuName);
		Assert.True(CardMenuHelper.Tavern.GetSubmenu("QuestMenu").gameObject.activeSelf);
		Assert.False(MainMenuManager.Instance.Menus[window.name].IsActive);
		Assert.False(MainMenuManager.Instance.Menus["MainMenu"].IsActive);
	}

	[Fact]
	public void TheEventTabSignsUpAndListsTheServersRanking()
	{
		Account rival = server.CreateAccount();
		rival.Nick = "Rival";
		// Before the player signs up, the server's ranking for key 1 holds only the rival's entry.
		server.Events[1] = new List<EventEntry> { new EventEntry { Uuid = rival.Uuid, Win = 3, Matches = 4, Ratio = 75, RankingPoints = 40 } };

		EnterTavern("EventsMenu");
		TourmentEventRankingTab tab = Object.FindObjectOfType<TourmentEventRankingTab>();
		Assert.Equal(new[] { "Rival" }, EventHelper.Ranking.ConvertAll(u => u.Data.Nick).ToArray());
		// Signing up must hide the button, change the state to SignedIn and add the player's entry
		// on the server, making two entries.
		Tap(tab.SignUpButton.gameObject);
		Engine.Frames(10);

		Assert.Empty(Engine.Exceptions);
		Assert.False(tab.SignUpButton.gameObject.activeSelf);
		Assert.Equal(TourmentEventState.SignedIn, EventHelper.GetState());
		Assert.Equal(2, server.Events[1].Count);
		List<DynamicTableElement> rows = tab.RankingList.GetCurrentlyCreatedElements().FindAll(e => e is TourmentEventRankingElement);
		// Ranking rows put the rival first and the player second; the player's ranking position is
		// 2.
		Assert.Equal(new[] { "Rival", UserInterface.CurrentUser.Nick }, rows.ConvertAll(r => ((TourmentEventRankingElement)r).NameText.Text).ToArray());
		Assert.Equal(2, EventHelper.CurrentUser.Position);
	}

	[Fact]
	public void TheEventTabsShownFromTheQuestMenuStackTheSignedUpRankingAndDescribeTheEvent()
	{
		Account rival = server.CreateAccount();
		server.Events[1] = new List<EventEntry> { new EventEntry { Uuid = rival.Uuid, RankingPoints = 40 } };
		EnterTavern("QuestMenu");

		// The ranking tab is reached through the tavern's tab bar from the quest menu, not by
		// entering EventsMenu directly.
		Tap(GameObject.Find("Tavern/Tabs/RankingTab"), 10);
		Tap(Object.FindObjectOfType<TourmentEventRankingTab>().SignUpButton.gameObject, 10);
		List<DynamicTableElement> rows = Object.FindObjectOfType<TourmentEventRankingList>().GetCurrentlyCreatedElements().FindAll(e => e is TourmentEventRankingElement);
		Assert.True(PositionHelper.GetCompoundBounds(GameObject.Find("Tavern/EventsMenu/RankingTab/RankingList/Headers"), false).max.y < GameObject.Find("Tavern/Tabs/DailyQuestTab/Text").GetComponent<Renderer>().bounds.min.y); // under the tabs' labels
		Tap(GameObject.Find("Tavern/Tabs/DescriptionTab"), 10);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(2, rows.Count);
		// Consecutive rows must be at least one row's height apart, so that stacked rows do not
		// overlap.
		Assert.True(rows[0].transform.position.y - rows[1].transform.position.y >= PositionHelper.GetSize(rows[0].gameObject).y);
		// The description tab's text elements hold the event's title and then its description.
		Assert.Equal(new[] { "Tournament", "Win matches in the tournament to climb its ranking." },
			Object.FindObjectOfType<TourmentEventDescriptionTab>().Table.GetCurrentlyCreatedElements().FindAll(e => e is DynamicTableTextElement).ConvertAll(e => e.GetComponentInChildren<TextMesh>().text).ToArray());
	}

	[Fact]
	public void RankingRowsTakeTheServersFieldsAndShowHowEachPlaceMovedSinceTheLastView()
	{
		Account rival = server.CreateAccount();
		rival.Nick = "Rival";
		rival.AvatarId = 4;
		rival.Faction = 2;
		rival.Experience = 1234;
		EventEntry rivalEntry = new EventEntry { Uuid = rival.Uuid, Win = 3, Lost = 1, Matches = 4, Ratio = 75, RankingPoints = 10, ParticipationPoints = 6 };
		// The player's entry has 20 points and the rival's has 10, so the player ranks first and
		// the rival second.
		EventEntry ownEntry = new EventEntry { Uuid = UserInterface.CurrentUser.UUID, RankingPoints = 20 };
		server.Events[1] = new List<EventEntry> { rivalEntry, ownEntry };
		EnterTavern("EventsMenu");

		// The rival's parsed row takes every server field: nick, avatar, faction, experience, win,
		// loss, match, ratio and point counts. Its position is 2.
		TourmentEventUser parsed = EventHelper.Ranking[1];
		Assert.Same(UserInterface.CurrentUser, EventHelper.Ranking[0].Data);
		Assert.Equal(new object[] { "Rival", 4, CardFraction.Rogues, 1234L, 3, 1, 4, 75, 10, 6, 2 },
			new object[] { parsed.Data.Nick, parsed.Data.AvatarID, parsed.Data.Faction, parsed.Data.Experience, parsed.Win, parsed.Lost, parsed.Matches, parsed.Ratio, parsed.RankigPoints, parsed.ParticipationPoints, parsed.Position });

		// With 30 points the rival moves ahead of the player's 20. Closing the tavern and entering
		// the events menu again reloads the ranking.
		rivalEntry.RankingPoints = 30;
		float levelSize = Object.FindObjectOfType<TourmentEventRankingElement>().Avatar.LevelText.GetComponent<TextMesh>().characterSize;
		MainMenuManager.Instance.CloseMenu("Tavern");
		CardMenuHelper.Tavern.GetSubmenu("EventsMenu").Enter();
		Engine.Frames(10);

		TourmentEventRankingList list = Object.FindObjectOfType<TourmentEventRankingList>();
		List<DynamicTableElementData> rows = new List<DynamicTableElementData>();
		// Only cells whose data is ranking-row data are kept, which skips the list's other kinds
		// of row.
		for (int row = 0; row < list.RowsCount; row++)
		{
			if (list.GetCellData(0, row) is TourmentEventRankingElementData) rows.Add(list.GetCellData(0, row));
		}
		// The first row, now the rival, moved up and the second, the player, moved down compared
		// with the previous view.
		Assert.Equal(new[] { TourmentEventRankingElementData.PositionStatus.Up, TourmentEventRankingElementData.PositionStatus.Down },
			rows.ConvertAll(r => ((TourmentEventRankingElementData)r).Status).ToArray());
		Assert.All(Object.FindObjectsOfType<TourmentEventRankingElement>(), row => Assert.Equal(levelSize, row.Avatar.LevelText.GetComponent<TextMesh>().characterSize)); // refilled rows keep their level's size
	}

	[Fact]
	public void TheDailyTabShowsTheCyclesQuestsInACarouselThatMovesAndAClaimedOneFillsTheRewardsTrack()
	{
		StartDailyQuests();
		DailyQuestData normal = DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Normal);
		QuestInterface.IncreaseProgressOfQuest(normal.GetQuestData(), normal.GetMaxProgress());

		EnterTavern("QuestMenu");
		// The daily tab is not created until its tab is tapped.
		Assert.Null(Object.FindObjectOfType<DailyQuestTab>());
		Tap(GameObject.Find("Tavern/Tabs/DailyQuestTab"));
		Engine.Frames(30);
		DailyQuestTab tab = Object.FindObjectOfType<DailyQuestTab>();
		Assert.True(PositionHelper.GetCompoundBounds(tab.transform.Find("TimerRoot").gameObject, false).max.y < GameObject.Find("Tavern/Tabs/RankingTab/Text").GetComponent<Renderer>().bounds.min.y); // under the tabs' labels
		DailyTaskScroll scroll = Object.FindObjectOfType<DailyTaskScroll>();
		DynamicTable carousel = scroll.GetComponent<DynamicTable>();
		Assert.Equal(DailyQuestInterface.GetCurrentDailyQuests(), carousel.GetCurrentlyCreatedElements().ConvertAll(e => ((DailyQuestTableElementData)e.Data).dailyQuestData));
		// The carousel opens centred on index 1, the normal quest.
		Assert.Equal(1, scroll.GetCenterQuestIndex());
		// Tapping the third cell centres it (index 2). A 120-pixel drag to the right then brings
		// the carousel back to index 0.
		Tap(carousel.GetCellElement(2, 0).gameObject);
		Engine.Frames(30);
		Assert.Equal(2, scroll.GetCenterQuestIndex());
		Vector3 centre = MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(carousel.transform.position);
		Input.Drag(new Vector2(centre.x - 60, centre.y), new Vector2(centre.x + 60, centre.y), 10);
		while (Input.HasQueuedInput) Engine.Frame();
		Engine.Frames(30);
		Assert.Equal(0, scroll.GetCenterQuestIndex());

		// The button in cell 1 claims the finished normal quest.
		Tap(carousel.GetCellElement(1, 0).GetComponentInChildren<RectangleButton>().gameObject);
		Engine.Frames(10);

		Assert.Empty(Engine.Exceptions);
		Assert.True(normal.IsClaimed());
		// The normal quest gives 20 points. The tab's counter shows them, and they unlock the
		// first tier.
		Assert.Equal(20, DailyQuestInterface.PointsClaimed);
		Assert.Equal("20", tab.transform.Find("Counter/CounterText").GetComponent<TextMeshWrapper>().Text);
		Assert.True(DailyQuestInterface.GetCurrentRewardsCycle().OrderedTiers[0].CanBeClaimed);
	}

	[Fact]
	public void ADailyClaimWaitingAtTheTabShowsItsOneButtonNoticeWhoseButtonClaims()
	{
		StartDailyQuests();
		// The flag alone is enough for the tab to raise its notice; no server state is set for it.
		UserInterface.CurrentUser.IsCurrencyToClaim = true;

		EnterTavern("QuestMenu");
		// The daily tab is loaded when first shown, and switched to when shown again.
		foreach (string tab in new[] { "DailyQuestTab", "QuestTab", "DailyQuestTab" })
		{
			Tap(GameObject.Find("Tavern/Tabs/" + tab));
			Engine.Frames(5);
		}
		// The notice is the dialog at index 1 of the menu manager. It shows title, message and a
		// single button, with the second button hidden.
		DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];
		Assert.True(dialog.IsActive);
		Assert.Equal(new[] { LanguageManager.Instance.Text[Sheet.Interface, 824], LanguageManager.Instance.Text[Sheet.Interface, 825], LanguageManager.Instance.Text[Sheet.Interface, 823] },
			new[] { dialog.Title.Text, dialog.Message.Text, dialog.ButtonTexts[0].Text });
		Assert.False(dialog.Buttons[1].gameObject.activeSelf);
		// Tapping the one button must clear the flag and close the dialog.
		Tap(dialog.Buttons[0].gameObject);
		Engine.Frames(30);

		Assert.Empty(Engine.Exceptions);
		Assert.False(UserInterface.CurrentUser.IsCurrencyToClaim);
		Assert.False(dialog.IsActive);
	}

	[Fact]
	public void AnEventStartsAndEndsOnTimeWithANoticeOnTheTavernsEventsMenu()
	{
		MainMenuManager.Instance.CreateDynamicMenu("Tavern");
		// The flag is set before the events load.
		UserInterface.CurrentUser.FUF_Status.IsFinished = true;
		// Unix milliseconds from the synchronized clock. The event starts one second after this
		// and ends three seconds after it.
		long now = (long)(SmartfoxScheduler.Instance.GetSynchronizedTime() - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		EventInterface.Load(new List<object> { new Dictionary<string, object> { { "eventId", 7 }, { "start", now + 1000 }, { "end", now + 3000 } } });
		EventData data = EventInterface.GetEventByID(7);
		Assert.Equal(EventStatus.Future, data.Status);

		// Forty-five frames must carry the clock past the start, and the events menu must count
		// one notification. Another 60 frames must carry it past the end.
		Engine.Frames(45);
		Assert.Equal(EventStatus.Present, data.Status);
		Assert.Equal(1, CardMenuHelper.Tavern.GetSubmenu("EventsMenu").Notifications);
		Engine.Frames(60);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(EventStatus.Past, data.Status);
	}

	/// <summary>Starts the daily quests and claims two of them, which give the points of the tier with the card pick.</summary>
	private void StartDailyQuestsWithTheCardPicksPoints()
	{
		StartDailyQuests();
		// Claims the first two slots, easy and normal, with frames after each claim so the server
		// reply lands before the next.
		foreach (DailyQuestData quest in DailyQuestInterface.GetCurrentDailyQuests().GetRange(0, 2))
		{
			QuestInterface.IncreaseProgressOfQuest(quest.GetQuestData(), quest.GetMaxProgress());
			DailyQuestInterface.ClaimDailyQuest(quest);
			Engine.Frames(5);
		}
	}

	[Fact]
	public void ATierWithACardPickOpensTheCardChooseWindowAndGivesThePickedCardWhichTheProfileKeeps()
	{
		StartDailyQuestsWithTheCardPicksPoints();
		// Tier index 1 is the one with the card pick.
		DailyQuestRewardsTier pick = DailyQuestInterface.GetCurrentRewardsCycle().OrderedTiers[1];
		int albumCount = UserInterface.CurrentUser.CardsAlbum.Count;

		DailyQuestInterface.ClaimRewardsTier(pick, null, true, true);
		Engine.Frames(20);
		// The card choice window is read from the top menu's event callback.
		CardChooseWindow window = (CardChooseWindow)MainMenuManager.Instance.TopMenu.EventCallback;
		// Claiming without moving the carousel must give the first card of card list 1. It is
		// stored under the tier's id and added as the last album entry.
		Tap(window.ClaimButton.gameObject);
		Engine.Frames(20);

		Assert.Empty(Engine.Exceptions);
		int picked = CardsListsInterface.GetCardListByID(1).cardsIds[0];
		Assert.Equal(picked, UserInterface.CurrentUser.TierPickedCardIds[pick.Id][0].Item2);
		Assert.Equal(albumCount + 1, UserInterface.CurrentUser.CardsAlbum.Count);
		Assert.Equal(picked, UserInterface.CurrentUser.CardsAlbum[albumCount].Id);
		Assert.True(pick.IsClaimed);
		// After the restart the card is still in the album and the tier is still claimed.
		Engine.Reset();
		StartGame();
		Assert.Equal(picked, UserInterface.CurrentUser.CardsAlbum[albumCount].Id);
		Assert.True(DailyQuestInterface.GetCurrentRewardsCycle().OrderedTiers[1].IsClaimed);
	}

	[Fact]
	public void ADragOnATiersCardPickOfThreeCardsCentresTheMiddleOneWhichTheClaimGives()
	{
		StartDailyQuestsWithTheCardPicksPoints();
		int albumCount = UserInterface.CurrentUser.CardsAlbum.Count;
		DailyQuestInterface.ClaimRewardsTier(DailyQuestInterface.GetCurrentRewardsCycle().OrderedTiers[1], null, true, true);
		Engine.Frames(20);
		CardChooseWindow window = (CardChooseWindow)MainMenuManager.Instance.TopMenu.EventCallback;
		// The pick offers three cards.
		Assert.Equal(3, window.CardSet.ColumnsCount);

		// A slow drag of the middle card to where the first stands, the centre.
		Camera camera = MainMenuManager.Instance.MenuCamera;
		// A 60-step drag from the middle card to the first card's position. Frames run until every
		// step is played, then 20 more let the set settle.
		Input.Drag(camera.WorldToScreenPoint(window.CardSet.GetCellElement(1, 0).transform.position), camera.WorldToScreenPoint(window.CardSet.GetCellElement(0, 0).transform.position), 60);
		while (Input.HasQueuedInput) Engine.Frame();
		Engine.Frames(20);
		Tap(window.ClaimButton.gameObject);
		Engine.Frames(20);

		Assert.Empty(Engine.Exceptions);
		// The album gains exactly one card, the second of card list 1.
		Assert.Equal(new[] { CardsListsInterface.GetCardListByID(1).cardsIds[1] }, UserInterface.CurrentUser.CardsAlbum.Skip(albumCount).Select(c => c.Id));
	}

	[Fact]
	public void TheDebugPanelsButtonsStartFinishAndClaimADailyQuestByTaps()
	{
		// Creating the object with the TestDailyQuestsGUI component puts its buttons on screen.
		new GameObject("TestDailyQuestsGUI", typeof(TestDailyQuestsGUI));
		int gold = UserInterface.CurrentUser.Gold;
		// GUI rectangles from the top left: the switch at the top centre, "Init DQsts" fourth in the second row, the easy
		// quest's button at 50-57% of the height.
		foreach (Vector2 tap in new[] { new Vector2(512, 736), new Vector2(595, 672), new Vector2(512, 358), new Vector2(512, 358) })
		{
			// Each tap is played out until the input queue is empty, then ten frames pass before
			// the next tap.
			Input.Tap(tap.x, tap.y);
			while (Input.HasQueuedInput) Engine.Frame();
			Engine.Frames(10);
		}

		Assert.Empty(Engine.Exceptions);
		Assert.True(DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Easy).IsClaimed());
		Assert.Equal(gold + 50, UserInterface.CurrentUser.Gold);
		// GUI.Labels collects the drawn label texts. One of them must report the 10 points of the
		// claimed easy quest.
		Assert.Contains(GUI.Labels, label => label.Contains("Pts:10"));
	}
}
