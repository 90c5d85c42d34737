using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The tavern's systems from the start against the server stand-in: the configuration's quests, their progress and
/// claim, and their state in the profile.
/// </summary>
public class TavernTests : SceneTest
{
	private readonly Server server = Server.Start();

	public TavernTests()
	{
		BuildConfig.ReadFromFile();
		StartGame();
	}

	private void StartGame()
	{
		StartScene.Create();
		Engine.Frames(10);
		Assert.Empty(Engine.Exceptions);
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
		QuestInterface.ClaimPrize(earnGold, success => claimed = success);
		Engine.Frames(5);

		Assert.True(claimed);
		Assert.Equal(gold + 100, UserInterface.CurrentUser.Gold);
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

		QuestInterface.ClaimPrize(quest, results.Add);
		QuestInterface.IncreaseProgressOfQuest(quest, quest.MaxProgress);
		QuestInterface.ClaimPrize(quest, results.Add);
		Engine.Frames(5);
		QuestInterface.ClaimPrize(quest, results.Add);

		Assert.Equal(new[] { false, true, false }, results);
		Assert.Equal(gold + 100, UserInterface.CurrentUser.Gold);
	}
}
