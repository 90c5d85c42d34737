/*
 * Adds follower accounts on the Server, linked to the current player's account with the experience
 * they had at the last claim. It then checks VassalsInterface and the tavern's followers tab
 * against them. The tests cover the list order, each bar's fill, the gold and diamonds a claim
 * pays and the bars it resets, and that followers at the maximal level leave both the list and the
 * server's links.
 */
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's followers (VassalsInterface, VassalData) against the server stand-in: the list, its claim and the
/// removal of followers at the maximal level.
/// </summary>
public class VassalsTests : SceneTest
{
	/// <summary>
	/// xUnit makes a new instance per fact, so each test starts with its own Server and no
	/// followers.
	/// </summary>
	private readonly Server server = Server.Start();

	public VassalsTests()
	{
		BuildConfig.ReadFromFile();
		StartScene.Create();
		Engine.Frames(10);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// The bar fills from LastClaimExp toward the full length. A full bar is ExperienceForLevel(1 +
	/// GetMaximalVassalBarLengthInLevels()).
	/// </summary>
	private Account AddVassal(string nick, long lastClaimExp, long experience)
	{
		Account vassal = server.CreateAccount();
		vassal.Nick = nick;
		vassal.Experience = experience;
		server.FindByUuid(UserInterface.CurrentUser.UUID).Vassals.Add(new VassalLink { Uuid = vassal.Uuid, LastClaimExp = lastClaimExp });
		return vassal;
	}

	[Fact]
	public void TheTavernsFollowersTabListsThemAndItsButtonClaimsTheirGoldAndDiamonds()
	{
		// Knight has a full bar and Squire an empty one.
		AddVassal("Knight", 0, ExperienceInterface.ExperienceForLevel(1 + VassalsInterface.GetMaximalVassalBarLengthInLevels()));
		AddVassal("Squire", 0, 0);
		int gold = UserInterface.CurrentUser.Gold;
		int diamonds = UserInterface.CurrentUser.Shards;
		MainMenuManager.Instance.CreateDynamicMenu("Tavern");
		CardMenuHelper.Tavern.GetSubmenu("QuestMenu").Enter();
		Engine.Frames(10);

		Tap(GameObject.Find("Tavern/Tabs/VassalsTab"), 10);
		VassalsTab tab = Object.FindObjectOfType<VassalsTab>();
		// Each row reads nick, fill percent, gold and diamonds. A full bar is worth 2000 gold and
		// 20 diamonds.
		Assert.Equal(new[] { "Knight 100% 2000 20", "Squire 0% 0 0" }, Rows(tab));
		Tap(tab.ClaimButton.gameObject, 20);

		Assert.Empty(Engine.Exceptions);
		Assert.Equal(new[] { gold + 2000, diamonds + 20 }, new[] { UserInterface.CurrentUser.Gold, UserInterface.CurrentUser.Shards });
		// After the claim every bar is empty again.
		Assert.Equal(new[] { "Knight 0% 0 0", "Squire 0% 0 0" }, Rows(tab));
	}

	private static string[] Rows(VassalsTab tab)
	{
		var rows = new List<string>();
		foreach (Transform row in tab.Rows)
		{
			// A row's text is every TextMeshWrapper under it, joined with spaces in hierarchy
			// order.
			rows.Add(string.Join(" ", System.Array.ConvertAll(row.GetComponentsInChildren<TextMeshWrapper>(), t => t.Text)));
		}
		return rows.ToArray();
	}

	[Fact]
	public void ClaimingGivesTheFilledPartOfEachBarAndDropsFollowersAtTheMaximalLevel()
	{
		int maxLevel = VassalsInterface.GetMaximalVassalExpLevel();
		long halfBar = ExperienceInterface.ExperienceForLevel(1 + VassalsInterface.GetMaximalVassalBarLengthInLevels()) / 2;
		Account half = AddVassal("Half Bar", 0, halfBar);
		// Maxed claimed last at the level below the maximum and now has the maximal level's
		// experience, so its bar reads full.
		Account maxed = AddVassal("Maxed", ExperienceInterface.ExperienceForLevel(maxLevel - 1), ExperienceInterface.ExperienceForLevel(maxLevel));
		AddVassal("Idle", 0, 0);

		// The list is forced to load from the server.
		VassalsInterface.SynchronizeVassalsList(forceSynchronization: true);
		Engine.Frames(5);

		List<VassalData> vassals = VassalsInterface.GetAllVassals();
		Assert.Equal(new[] { "Maxed", "Half Bar", "Idle" }, vassals.ConvertAll(v => v.Nick).ToArray());
		Assert.All(vassals, v => Assert.True(v.IsNew));
		// With last claims at 0, half of the full-bar experience gives 0.5.
		Assert.Equal(new[] { 1f, 0.5f, 0f }, vassals.ConvertAll(v => v.GetClaimProgress()).ToArray());
		int gold = UserInterface.CurrentUser.Gold;
		int diamonds = UserInterface.CurrentUser.Shards;

		VassalsInterface.ClaimAllVassals();
		Engine.Frames(10);

		Assert.Empty(Engine.Exceptions);
		// The maxed follower's full bar pays 2000 gold and 20 diamonds, and the half bar pays 1000
		// and 10. The idle one pays nothing.
		Assert.Equal(gold + 2000 + 1000, UserInterface.CurrentUser.Gold);
		Assert.Equal(diamonds + 20 + 10, UserInterface.CurrentUser.Shards);
		Assert.Equal(new[] { "Half Bar", "Idle" }, VassalsInterface.GetAllVassals().ConvertAll(v => v.Nick).ToArray());
		List<VassalLink> links = server.FindByUuid(UserInterface.CurrentUser.UUID).Vassals;
		Assert.DoesNotContain(links, l => l.Uuid == maxed.Uuid);
		// A claim moves the follower's LastClaimExp to its current experience, so its bar starts
		// again from there.
		Assert.Equal(halfBar, links.Find(l => l.Uuid == half.Uuid).LastClaimExp);
	}
}
