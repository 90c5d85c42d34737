/*
 * Holds one mission's definition and builds it from a list of key/value dictionaries.
 * MissionsParser turns each entry into a MissionData, reading ids, health values, rewards and the
 * opponent's opening hand, and passes it with its Id to MissionsInterface.AddMission. The text
 * properties keep only ids and resolve them against the Missions sheet of LanguageManager on each
 * read. MissionsAll groups missions by id, and both classes offer Clone for copies whose
 * collections can be changed without touching the source.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class MissionData {

    #region Data
    public int Id;
    public int NameId;
    public int DescriptionId;
    public int SummaryDescriptionId;
    public string ImageId;
    public List<int> Decks;

    public int OpponentNameId;
    public long OpponentExperience;

    public int OpponentHP;
    public int OpponentAvatar;

    /// <summary>
    /// Three reward ids, filled by index 0 to 2 from reward1Id, reward2Id and reward3Id in
    /// ParseJSONMission.
    /// </summary>
    public int[] AwardId = new int[3];
    /// <summary>
    /// Default only; ParseJSONMission always replaces it with the reward1Hp to reward3Hp values or
    /// their fallbacks of 10, 15 and 20.
    /// </summary>
    public int[] StarSteps = new int[]{1, 10, 20};

    public int PlayerHP = 25;

    /// <summary>
    /// Holds zero-based card numbers, because the parser subtracts one from each number in the
    /// source list.
    /// </summary>
    public List<int> FirstOpponentHand = new List<int>();
    #endregion

    #region Properties
    public string Name
    {
        get
        {
            // Looked up on every read rather than stored, like the other text properties below.
            return LanguageManager.Instance.Text[Sheet.Missions, NameId];
        }
    }

    public string Description
    {
        get
        {
            return LanguageManager.Instance.Text [Sheet.Missions, DescriptionId];
        }
    }
    public string SummaryDescription
    {
        get
        {
            return LanguageManager.Instance.Text[Sheet.Missions, SummaryDescriptionId];
        }
    }

    public string OpponentName
    {
        get
        {
            return LanguageManager.Instance.Text[Sheet.Missions, OpponentNameId];
        }
    }
    #endregion

    /// <summary>
    /// Decks and FirstOpponentHand get new lists holding the same ids, so adding to or removing
    /// from the clone's lists leaves this mission unchanged.
    /// </summary>
    public MissionData Clone()
    {
        var clone = new MissionData();
        clone.Id = Id;
        clone.NameId = NameId;
        clone.DescriptionId = DescriptionId;
        clone.SummaryDescriptionId = SummaryDescriptionId;
        clone.ImageId = ImageId;
        clone.AwardId = (int[])AwardId.Clone();
        clone.Decks = new List<int>();
        clone.OpponentNameId = OpponentNameId;
        clone.OpponentExperience = OpponentExperience;
        clone.PlayerHP = PlayerHP;
        clone.OpponentHP = OpponentHP;
        clone.OpponentAvatar = OpponentAvatar;
        clone.StarSteps = (int[])StarSteps.Clone();
        
        foreach(int deck in Decks)
        {
            clone.Decks.Add(deck);
        }
        clone.FirstOpponentHand = new List<int>(FirstOpponentHand);
        return clone;
    }
}

public class MissionsAll
{
    public Dictionary<int, MissionData> Missions;

    public MissionsAll()
    {
        Missions = new Dictionary<int, MissionData>();
    }

    /// <summary>
    /// Builds a new dictionary with the same keys, so adding or removing missions in the clone
    /// leaves this one unchanged; each entry still refers to the same MissionData object.
    /// </summary>
    public MissionsAll Clone()
    {
        var clone = new MissionsAll();
        clone.Missions = new Dictionary<int, MissionData>();
        foreach(int key in Missions.Keys)
        {
            clone.Missions.Add(key, Missions[key]);
        }

        return clone;
    }
}

public class MissionsParser
{
    #region Interface
    public void Parse(List<object> missinonsData)
    {
        // Each element must be a Dictionary<string, object>, or the foreach cast throws.
        foreach (Dictionary<string, object> mission in missinonsData)
        {
            var missionData = ParseJSONMission(mission);
            MissionsInterface.AddMission(missionData, missionData.Id);            
        }        
    }
    #endregion

    private MissionData ParseJSONMission(Dictionary<string, object> missionData)
    {
        var mission = new MissionData();

        // Every key read through the indexer must be present and hold a value whose text is an
        // integer, or the lookup or int.Parse throws and the whole parse stops.
        mission.Id = int.Parse (missionData ["missionId"].ToString());
        mission.NameId = int.Parse(missionData ["googleDocsTitleId"].ToString());
        mission.DescriptionId = int.Parse(missionData ["googleDocsDescId"].ToString());
        mission.SummaryDescriptionId = int.Parse(missionData["googleSummaryId"].ToString());
        // Keeps only the file name without folder or extension, so "Missions/forest.png" becomes
        // "forest".
        mission.ImageId = Path.GetFileNameWithoutExtension (missionData["graphic"].ToString ());
        mission.Decks = new List<int> ();
        // Only one deck id is read, so every parsed mission has exactly one entry in Decks.
        mission.Decks.Add(int.Parse (missionData ["deckId"].ToString ()));
        mission.AwardId [0] = int.Parse (missionData ["reward1Id"].ToString ());
        mission.AwardId [1] = int.Parse (missionData ["reward2Id"].ToString ());
        mission.AwardId [2] = int.Parse (missionData ["reward3Id"].ToString ());
        mission.OpponentNameId = int.Parse (missionData ["googleOpponentNameId"].ToString ());
        mission.PlayerHP = int.Parse(missionData["playerHp"].ToString());
        mission.OpponentHP = int.Parse(missionData["aiHp"].ToString());
        // Example: "3,7," splits into "3", "7" and an empty part; the empty part fails TryParse
        // and is skipped, and the hand becomes 2 and 6.
        string [] handParts = missionData["firstEnemyHand"].ToString().Split(',');
        for (int i = 0; i < handParts.Length; ++i)
        {
            int cardNum;
            if(int.TryParse(handParts[i], out cardNum))
            {
                mission.FirstOpponentHand.Add(cardNum - 1);
            }
        }


        // Fallbacks used when a reward HP key is present but holds null; an absent key still
        // throws from the indexer.
        int starHPreward1 = 10;
        int starHPreward2 = 15;
        int starHPreward3 = 20;

        if(missionData["reward1Hp"] != null)
        {
            starHPreward1 = int.Parse (missionData["reward1Hp"].ToString());
        }
        if(missionData["reward2Hp"] != null)
        {
            starHPreward2 = int.Parse (missionData["reward2Hp"].ToString());
        }
        if(missionData["reward3Hp"] != null)
        {
            starHPreward3 = int.Parse (missionData["reward3Hp"].ToString());
        }

        mission.OpponentExperience = 998;
        mission.StarSteps = new int[]{
            starHPreward1,
            starHPreward2,
            starHPreward3
        };
        mission.OpponentAvatar = int.Parse (missionData ["avatarId"].ToString ());

        
        return mission;
    }
}
