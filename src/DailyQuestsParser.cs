/*
 * Turns JSON already decoded into dictionaries and lists into daily quest reward cycles and daily
 * quest collections, and hands them to DailyQuestInterface and QuestInterface. Rewards go from
 * ParseDailyQuestRewards to one cycle per entry and one tier per threshold, and each cycle is
 * added to DailyQuestInterface. Quests go from ParseDailyQuests to one collection per quest type
 * and one QuestData per task, built on QuestsParser.ParseQuestJson. Each collection is then set on
 * QuestInterface under its group. The class keeps no state of its own, and its constants are the
 * JSON keys it reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BoosterData;
using GuildData;



public class DailyQuestsParser
{
	public const string JsonKeyRewardId = "rewardId";
	public const string JsonKeyTypeId = "typeId";

	public const string JsonKeyCyclesDictionary = "dailyTaskCycles";
	public const string JsonKeyCycleId = "dailyTaskCycleId";
	public const string JsonKeyIsRotable = "isRotable";
	public const string JsonKeyDuration = "duration";
	public const string JsonKeyThresholds = "thresholds";	
	public const string JsonKeyRewards = "rewards";
	public const string JsonKeyPoints = "points";
	public const string JsonKeyCurrency = "currency";
    public const string JsonKeyCurrencyValue = "currencyValue";
    public const string JsonKeyTasks = "tasks";
	public const string JsonKeyTaskDescription = "descrTxt";
	public const string JsonKeyThresholdId = "thresholdId";
	

	public DailyQuestsParser()
    {
    }

    public void ParseDailyQuestRewards(List<object> dailyQuestsRewardsJsonData)
    {        
		int index = 0;
		// Each entry must be a dictionary or the cast throws, and nothing here catches it. Index
		// follows list order, so the first cycle gets 0.
		foreach (object rewardsData in dailyQuestsRewardsJsonData)
        {            
			DailyQuestRewardsCycle tier = ParseDailyQuestsRewardsCollectionData((Dictionary<string, object>)rewardsData);
			tier.Index = index++;

			DailyQuestInterface.AddRewardCycle(tier);
        }
    }

	public Dictionary<QuestGroup, DailyQuestCollection> ParseDailyQuests(Dictionary<string, object> dailyQuestsJsonData)
	{    
		Dictionary<QuestGroup, DailyQuestCollection> questCollectionsFromJson = new Dictionary<QuestGroup, DailyQuestCollection>();
		try
		{
			// Each key is a DailyQuestType number written as a string. A non-numeric key, or two
			// types that share one group, throws; the catch below then returns whatever was added
			// so far and passes nothing to QuestInterface.
			foreach(string key in dailyQuestsJsonData.Keys)
			{
				DailyQuestType questType = (DailyQuestType)(int.Parse(key));
				
				DailyQuestCollection questCollectionFromJson = ParseQuestCollectionJson((Dictionary<string, object>)dailyQuestsJsonData[key]);
				questCollectionFromJson.Type = questType;
				
				questCollectionsFromJson.Add(DailyQuestInterface.GetQuestGroupForDailyQuestType(questType), questCollectionFromJson);                
			}

			// Gives every group reached by a DailyQuestType at least an empty collection, so each
			// of those groups is set on QuestInterface even when the JSON omits it.
			foreach(DailyQuestType t in Enum.GetValues(typeof(DailyQuestType)))
			{
				QuestGroup g = DailyQuestInterface.GetQuestGroupForDailyQuestType(t);
				if(!questCollectionsFromJson.ContainsKey(g))
				{
					questCollectionsFromJson.Add(g, new DailyQuestCollection());
				}
			}

			AddQuestsToQuestInterface(questCollectionsFromJson); 		
		}
		catch (Exception ex)
		{
			TDebug.LogError("DailyQuestsParser::ParseQuests " + ex);
		}
		
		return questCollectionsFromJson;
	}
	
	private DailyQuestCollection ParseQuestCollectionJson(Dictionary<string, object> questCollectionJsonData)
	{
		DailyQuestCollection collection = new DailyQuestCollection();
		// Values pass through ToString before parsing, so numbers and numeric strings both work. A
		// missing key gives 0, which also yields currency type 0.
		collection.Points = (questCollectionJsonData.ContainsKey(JsonKeyPoints) ? int.Parse(questCollectionJsonData[JsonKeyPoints].ToString()) : 0);
		collection.CurrencyType = (PurchaseCurrency)(questCollectionJsonData.ContainsKey(JsonKeyCurrency) ? int.Parse(questCollectionJsonData[JsonKeyCurrency].ToString()) : 0);
        collection.CurrencyValue = (questCollectionJsonData.ContainsKey(JsonKeyCurrencyValue) ? int.Parse(questCollectionJsonData[JsonKeyCurrencyValue].ToString()) : 0);

		if (questCollectionJsonData.ContainsKey(JsonKeyTasks)) 
		{
			List<object> questsJson = (List<object>)questCollectionJsonData[JsonKeyTasks];
			
			// Each task entry is cast to a dictionary as it is read, so a non-object entry throws
			// out of this method.
			foreach (Dictionary<string,object> quest in questsJson)
			{
				QuestData data = ParseDailyQuestData(quest);
				collection.AddQuest(data, false);
			}			
        }	

		return collection;
	}	

	private DailyQuestRewardsCycle ParseDailyQuestsRewardsCollectionData(Dictionary<string, object> dailyQuestRewardsJsonObject)
	{		
		// Only a value whose text is "1" counts; a JSON true becomes "True" and gives false.
		bool isRotable = dailyQuestRewardsJsonObject.ContainsKey(JsonKeyIsRotable) && (dailyQuestRewardsJsonObject[JsonKeyIsRotable].ToString() == "1");
		int durationInDays = dailyQuestRewardsJsonObject.ContainsKey(JsonKeyDuration) ? int.Parse(dailyQuestRewardsJsonObject[JsonKeyDuration].ToString()) : 0;
		
		// Converts days to milliseconds; for example, 2 days gives 2 × 86,400,000 = 172,800,000.
		double duration = durationInDays * 1000.0d * 60.0d * 60.0d * 24.0d;

		DailyQuestRewardsCycle tier = new DailyQuestRewardsCycle(isRotable, duration);
		int cycleId = dailyQuestRewardsJsonObject.ContainsKey(JsonKeyCycleId) ? int.Parse(dailyQuestRewardsJsonObject[JsonKeyCycleId].ToString()) : 0;
		tier.Id = cycleId;

		if (dailyQuestRewardsJsonObject.ContainsKey(JsonKeyThresholds))
		{
			List<object> tierJsonObjects = (List<object>)dailyQuestRewardsJsonObject[JsonKeyThresholds];
			foreach (Dictionary<string,object> dailyQuestRewardsTierJsonObject in tierJsonObjects)
			{
				DailyQuestRewardsTier t = ParseDailyQuestsRewardsTierJson(dailyQuestRewardsTierJsonObject);
				tier.AddRewardTier(t);
			}
		}


		return tier;
	}

	private DailyQuestRewardsTier ParseDailyQuestsRewardsTierJson(Dictionary<string, object> dailyQuestRewardsTiersJsonObject)
	{
		DailyQuestRewardsTier dailyQuestRewardsTier = new DailyQuestRewardsTier();
		// A missing points or thresholdId key leaves the default of 0. AwardsList stays empty
		// until Update is called on the tier.
		if (dailyQuestRewardsTiersJsonObject.ContainsKey(JsonKeyPoints))
		{
			dailyQuestRewardsTier.Points = int.Parse(dailyQuestRewardsTiersJsonObject[JsonKeyPoints].ToString());
		}		

		if (dailyQuestRewardsTiersJsonObject.ContainsKey(JsonKeyThresholdId))
		{
			dailyQuestRewardsTier.Id = int.Parse(dailyQuestRewardsTiersJsonObject[JsonKeyThresholdId].ToString());
		}

		if (dailyQuestRewardsTiersJsonObject.ContainsKey(JsonKeyRewards)) 
		{
			List<object> rewards = (List<object>)dailyQuestRewardsTiersJsonObject[JsonKeyRewards];
			for (int i=0; i<rewards.Count; i++)
			{
				int awardId;
				// Entries that do not parse as integers are dropped, so ["12", "x", 7] gives
				// AwardIds [12, 7].
				if (int.TryParse(rewards[i].ToString(), out awardId))
				{
					dailyQuestRewardsTier.AwardIds.Add(awardId);
				}				
			}			
		}


		return dailyQuestRewardsTier;
	}

    private QuestData ParseDailyQuestData(Dictionary<string,object> dailyQuestJsonObject)
	{
		int questId;
		bool hasAward;
		QuestData questData = QuestsParser.ParseQuestJson(dailyQuestJsonObject, out questId, out hasAward);
		
		// Group and description are read only when a "group" key exists; otherwise whatever
		// ParseQuestJson set stays.
		if (dailyQuestJsonObject.ContainsKey("group"))
		{
			try
			{
				// A bad group value falls back to the easy group; a non-numeric description is
				// skipped and leaves the group as set.
				DailyQuestType dailyQuestType = (DailyQuestType)(int.Parse(dailyQuestJsonObject["group"].ToString()));
                questData.Group = DailyQuestInterface.GetQuestGroupForDailyQuestType(dailyQuestType);
				int descriptionId;
				if (dailyQuestJsonObject.ContainsKey(JsonKeyTaskDescription) && int.TryParse(dailyQuestJsonObject[JsonKeyTaskDescription].ToString(), out descriptionId))
				{
					questData.TextIdQuestDescription = descriptionId;
				}
			}
			catch (Exception ex)
			{
				TDebug.LogError("DailyQuestsParser::ParseDailyQuestData ex:" + ex);
				questData.Group = QuestGroup.DailyQuestEasy;
			}
		}

		return questData;
	}

	private void AddQuestsToQuestInterface(Dictionary<QuestGroup, DailyQuestCollection> questCollectionsFromJson)
	{
		foreach(QuestGroup group in questCollectionsFromJson.Keys)
		{
			QuestCollection questCollection = questCollectionsFromJson[group];
			// Each DailyQuestCollection is passed as a QuestCollection and set for the current
			// user, with one call per group.
			QuestInterface.SetQuestCollection(questCollection, group, UserInterface.CurrentUser, false);
		}
	}

	/// <summary>
	/// Keys each random collection by the group of its Type; two collections in one group make Add
	/// throw.
	/// </summary>
	private Dictionary<QuestGroup, DailyQuestCollection> CreateRandomQuestCollections()
	{
		Dictionary<QuestGroup, DailyQuestCollection> questCollectionsFromJson = new Dictionary<QuestGroup, DailyQuestCollection>();

		List<DailyQuestCollection> randomCollections = DailyQuestInterface.GetRandomDailyQuestCollections(0, 10);
		foreach (var item in randomCollections)
		{
			questCollectionsFromJson.Add(DailyQuestInterface.GetQuestGroupForDailyQuestType(item.Type), item);
		}

		return questCollectionsFromJson;
	}
}
