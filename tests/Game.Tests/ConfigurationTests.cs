/*
 * Checks how MainParser and its parsers fill the Missions, Cards, Skills and Balance interfaces
 * that the tests then query. Parse reads a configuration that WriteConfiguration puts in
 * persistent data, and a missing key throws KeyNotFoundException after the entries before it have
 * been stored. The Mission and Card helpers build the raw dictionaries a parse takes, and
 * TestBalance exercises how BalanceHelper reads fields by their attributes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PelroVo;
using TequilaUtils;
using UnityEngine;
using Xunit;

public class ConfigurationTests : SceneTest
{
    /// <summary>
    /// Fields tagged for BalanceHelper.Parse; Other is a Fusion field, so a parse limited to FUF
    /// and Forge leaves it at 1 and reports no status for it.
    /// </summary>
    private class TestBalance
    {
        [CardBalanceField(FieldType.FUF, "CARD", Option.Delta, -1)] public int Card;
        [CardBalanceField(FieldType.Forge, "TIME")] public float Time = 3f;
        [CardBalanceField(FieldType.Forge, "MISSING")] public int Missing = 7;
        [CardBalanceField(FieldType.Forge, "WRONG")] public int Wrong = 5;
        [CardBalanceField(FieldType.Fusion, "OTHER")] public int Other = 1;
        /// <summary>
        /// Costs reads COST_1 to COST_4, index plus Offset. The test expects a missing key inside
        /// the list to keep its value and one past the end to add DefaultValue, so { 2, 5 } becomes
        /// { 2, 8, 100, 9 }.
        /// </summary>
        [CardBalanceField(FieldType.Forge, "COST_", Option.MinIndex, 0, Option.MaxIndex, 3, Option.DefaultValue, 100, Option.Offset, 1)]
        public List<int> Costs = new List<int> { 2, 5 };
    }

    [Fact]
    public void TheConfigurationLoadsItsMissions()
    {
        MainParser.Parse();

        MissionData first = MissionsInterface.GetMissionById(1);
        Assert.Equal("mission_1", first.ImageId);
        Assert.Equal(new[] { 1 }, first.Decks);
        Assert.Equal(new[] { 1, 2, 3 }, first.AwardId);
        Assert.Equal(new[] { 5, 10, 15 }, first.StarSteps);
        Assert.Equal(new[] { 0, 1 }, first.FirstOpponentHand);
        Assert.Equal(20, first.OpponentHP);
        Assert.Equal(new[] { 10, 15, 20 }, MissionsInterface.GetMissionById(2).StarSteps);
        Assert.Empty(MissionsInterface.GetMissionById(3).FirstOpponentHand);

        // A configuration in persistent data is read instead of the one that ships.
        WriteConfiguration(Mission(1, "aiHp", 40));
        MainParser.Parse();
        Assert.Equal(40, MissionsInterface.GetMissionById(1).OpponentHP);
        // That configuration has no cards: the ones read before stay.
        Assert.Equal(9, CardsInterface.GetCardById(1).Value);
    }

    [Fact]
    public void ACardKeepsSlotsWithoutAKnownSkillAndACardWithoutAKeyStopsTheParse()
    {
        MainParser.Parse();
        // Each slot lacks or breaks one part: skill 99 is unknown, the second slot has no slot
        // type and the third has no skill.
        var slots = new List<object>
        {
            new Dictionary<string, object> { { "slotType", 1L }, { "skillId", 99L } },
            new Dictionary<string, object> { { "slotType", null }, { "skillId", 1L } },
            new Dictionary<string, object> { { "slotType", 2L }, { "skillId", null } },
        };
        var noRarity = Card(102, new List<object>());
        noRarity.Remove("rarity");

        // Card 102 throws for its missing rarity, and only card 101 is stored, under key 100 since
        // card ids shift down by one; keys 101 and 102, for cards 102 and 103, stay absent.
        Assert.Throws<KeyNotFoundException>(() => new CardsParser().Parse(new List<object> { Card(101, slots), noRarity, Card(103, new List<object>()) }));
        CardData card = CardsInterface.GetAllCards()[100];
        // Only skill id 1 from the second slot, shifted to 0, becomes a skill, while slot types 1
        // and 2 from the other slots give the two slots.
        Assert.Equal(new[] { SkillsInterface.GetSkillById(0) }, card.Skills);
        Assert.Equal(new[] { ParameterActivation.Passive, ParameterActivation.Instant }, card.SkillSlots);
        Assert.False(CardsInterface.GetAllCards().ContainsKey(101));
        Assert.False(CardsInterface.GetAllCards().ContainsKey(102));
    }

    [Fact]
    public void TheConfigurationLoadsItsCardsWithTheirSkillsAndValues()
    {
        MainParser.Parse();

        // Configuration ids start at 1: card 2 holds skill 2 in the first of its two slots.
        CardData card = CardsInterface.GetCardById(1);
        Assert.Same(SkillsInterface.GetSkillById(1), Assert.Single(card.Skills));
        Assert.Equal(MechanicsId.HIDE, card.Skills[0].MechanicsId);
        Assert.Equal(new[] { ParameterActivation.Manual }, card.FreeSkillSlots);
        // Skills' risk plus the balance's element value (6), or its Ash value (3) for an Ash card.
        Assert.Equal(3 + 6, card.Value);
        Assert.Equal(2 + 3 + 4 + 3, CardsInterface.GetCardById(3).Value);
    }

    [Fact]
    public void AMissionWithoutAKeyStopsTheParseAfterTheMissionsBeforeIt()
    {
        // Mission 102 lacks aiHp because Mission removes a key when it is given a null value.
        WriteConfiguration(Mission(101), Mission(102, "aiHp", null), Mission(103));

        Assert.Throws<KeyNotFoundException>(() => MainParser.Parse());
        // Missions keep their configured ids, unlike cards: 101 is stored before the throw and 103
        // is never reached.
        Assert.NotNull(MissionsInterface.GetMissionById(101));
        Assert.Null(MissionsInterface.GetMissionById(102));
        Assert.Null(MissionsInterface.GetMissionById(103));
    }

    [Fact]
    public void TheBalanceReadsItsTaggedFieldsAndItsFunctionsJoinTheirPoints()
    {
        var balance = new TestBalance();
        var values = new Dictionary<string, object> { { "CARD", 50L }, { "TIME", "2.5" }, { "WRONG", "abc" }, { "OTHER", "9" }, { "COST_2", "8" }, { "COST_4", 9L } };

        var statuses = BalanceHelper.Parse(balance, values, new[] { FieldType.FUF, FieldType.Forge });

        // The Delta option of -1 turns the 50 read for CARD into 49.
        Assert.Equal(49, balance.Card);
        Assert.Equal(2.5f, balance.Time);
        // A missing or unparsable value leaves the field at its default and is reported in
        // statuses.
        Assert.Equal(7, balance.Missing);
        Assert.Equal(5, balance.Wrong);
        Assert.Equal(1, balance.Other);
        Assert.Equal(new[] { 2, 8, 100, 9 }, balance.Costs);
        Assert.Equal(BalanceHelper.FieldStatus.Missing, statuses["MISSING"]);
        Assert.Equal(BalanceHelper.FieldStatus.Incorrect, statuses["WRONG"]);
        Assert.False(statuses.ContainsKey("OTHER"));

        // Balance's lookups read functions of its points: the built-in gold exchange of 1, 80, 160 and 320 bars, the
        // cost of fusion level 2 that the configuration gives, the cards required and the cost of skipping 30 minutes.
        BalanceInterface.Load(new Dictionary<string, object> { { "CRAFTING_GOLD_CRAFTING_COST_LEVEL_2", 500L } });
        Balance current = BalanceInterface.GetCurrentBalance();
        // 80 bars sits on a point, 120 lies between the 80 and 160 points, and 480 lies beyond the
        // last point at 320.
        Assert.Equal(new[] { 7000, 8750, 17500 }, new[] { 80, 120, 480 }.Select(bars => current.GetForgeExchange(CardFacture.Gold, bars)));
        Assert.Equal(500f, current.FusionLevelToFusionCost.GetValue(2));
        // Level 3 is not in the loaded values, so it keeps its built-in cost.
        Assert.Equal(3000f, current.FusionLevelToFusionCost.GetValue(3));
        Assert.Equal(4, current.GetRequiredCardsForFusion(new User { FusionLevel = 18 }));
        Assert.Equal(10, current.GetFusionSpeedupCost(1800));
    }

    [Fact]
    public void ABooksSwrveResourceSetsTheHPOfTheMissionsItNumbersFromOne()
    {
        // Keys in the book.1 resource name a side and a mission number; mission 2 has no key, so
        // its player keeps the configured 25.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "swrve_resources.json"),
            "{\"book.1\": {\"player_hp_mission_1\": \"33\", \"opponent_hp_mission_3\": \"44\"}}");
        StartScene.Create();
        Engine.Frames(10);

        Assert.Empty(Engine.Exceptions);
        Assert.Equal(new[] { 33, 25 }, new[] { MissionsInterface.GetMissionById(1).PlayerHP, MissionsInterface.GetMissionById(2).PlayerHP });
        Assert.Equal(44, MissionsInterface.GetMissionById(3).OpponentHP);
    }

    private static Dictionary<string, object> Card(int id, List<object> slots)
    {
        return new Dictionary<string, object>
        {
            { "cardId", id }, { "googleDocsTitleId", 1 }, { "googleDocsDescId", 2 }, { "graphic", "cards/c.png" }, { "fraction", 1 },
            { "type", 1 }, { "cardValue", 2 }, { "element", 1 }, { "rarity", 1 }, { "cardCollection", 1 }, { "slots", slots }
        };
    }

    private static Dictionary<string, object> Mission(int id, string key = null, object value = null)
    {
        var mission = new Dictionary<string, object>
        {
            { "missionId", id }, { "googleDocsTitleId", 1 }, { "googleDocsDescId", 2 }, { "googleSummaryId", 3 },
            { "graphic", "Missions/m.png" }, { "deckId", 1 }, { "reward1Id", 1 }, { "reward2Id", 2 }, { "reward3Id", 3 },
            { "googleOpponentNameId", 4 }, { "playerHp", 25 }, { "aiHp", 20 }, { "avatarId", 2 }, { "firstEnemyHand", "1" },
            { "reward1Hp", 5 }, { "reward2Hp", 10 }, { "reward3Hp", 15 }
        };
        // A key paired with a null value is removed rather than set to null, so Mission never
        // produces a null entry.
        if (key != null && value == null)
            mission.Remove(key);
        else if (key != null)
            mission[key] = value;
        return mission;
    }

    private static void WriteConfiguration(params Dictionary<string, object>[] missions)
    {
        // Only missions are written, which is why cards parsed earlier survive a later Parse of
        // this file.
        string json = JsonSerializer.Serialize(new Dictionary<string, object> { { "missions", missions } });
        File.WriteAllText(Path.Combine(Application.persistentDataPath, MainParser.ConfigurationFileName), json);
    }
}
