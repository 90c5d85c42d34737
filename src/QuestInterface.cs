using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The quests of each player, one collection per quest group.
/// </summary>
public static class QuestInterface
{
	private static readonly Dictionary<User, Dictionary<QuestGroup, QuestCollection>> collections = new Dictionary<User, Dictionary<QuestGroup, QuestCollection>>();

	/// <summary>The user's collection for the group (the current user's when user is null), or null when it has none.</summary>
	public static QuestCollection GetQuestCollectionForQuestGroup(QuestGroup group, User user = null)
	{
		if (user == null)
		{
			user = UserInterface.CurrentUser;
		}

		Dictionary<QuestGroup, QuestCollection> userCollections;
		QuestCollection collection;
		if (user != null && collections.TryGetValue(user, out userCollections) && userCollections.TryGetValue(group, out collection))
		{
			return collection;
		}
		return null;
	}

	public static bool IsDailyQuestsGroup(QuestGroup group)
	{
		return group == QuestGroup.DailyQuestEasy || group == QuestGroup.DailyQuestNormal || group == QuestGroup.DailyQuestHard;
	}

	/// <summary>
	/// Completes each of the current user's unfinished quests of the type whose parameters have the values given;
	/// with synchronize, the profile is then stored on the server when a quest was completed.
	/// </summary>
	public static void FinishQuest(QuestType type, Dictionary<QuestParameter, int> parameters, bool synchronize = false)
	{
		Dictionary<QuestGroup, QuestCollection> userCollections;
		if (UserInterface.CurrentUser == null || !collections.TryGetValue(UserInterface.CurrentUser, out userCollections))
		{
			return;
		}
		bool finished = false;
		foreach (QuestCollection collection in userCollections.Values)
		{
			foreach (QuestData quest in collection.GetQuestsToComplete())
			{
				if (quest.Type == type && !quest.IsCompleted() && parameters.All(parameter => quest.CheckIfParameterValueEquals(parameter.Key, parameter.Value)))
				{
					quest.CurrentProgress = quest.MaxProgress;
					finished = true;
				}
			}
		}
		if (finished && synchronize)
		{
			PlayerInfoSynchronizer.Synchronize((ActionDelegate)null);
		}
	}

	/// <summary>Whether the player has claimed every quest of the first-user flow (or there is none).</summary>
	public static bool IsFirstUserFlowCompleted
	{
		get
		{
			QuestCollection flow = GetQuestCollectionForQuestGroup(QuestGroup.FirstUserFlow);
			return flow == null || flow.GetQuestsList().All(quest => quest.IsClaimed);
		}
	}

	/// <summary>The groups walked in order (QuestPath): all but the daily quests.</summary>
	public static bool IsQuestGroupStoredAsPath(QuestGroup group)
	{
		return !IsDailyQuestsGroup(group);
	}

	/// <summary>Gives the user an empty set of collections.</summary>
	public static void Init(User user)
	{
		collections[user] = new Dictionary<QuestGroup, QuestCollection>();
	}

	/// <summary>Sets the user's collection for the group; with synchronize the profile is then stored on the server.</summary>
	public static void SetQuestCollection(QuestCollection collection, QuestGroup group, User user, bool synchronize)
	{
		if (!collections.ContainsKey(user))
		{
			Init(user);
		}
		foreach (QuestData quest in collection.GetQuestsList())
		{
			quest.Group = group;
		}
		collections[user][group] = collection;
		if (synchronize)
		{
			Synchronize();
		}
	}

	/// <summary>The current user's quests in progress of the quest groups (with includeDailyQuests, of the daily groups too).</summary>
	public static List<QuestData> GetCurrentQuests(bool includeDailyQuests = false)
	{
		List<QuestData> result = new List<QuestData>();
		foreach (QuestGroup group in Enum.GetValues(typeof(QuestGroup)))
		{
			if (includeDailyQuests || !IsDailyQuestsGroup(group))
			{
				result.AddRange(GetCurrentQuestsByGroup(group));
			}
		}
		return result;
	}

	public static List<QuestData> GetCurrentQuestsByGroup(QuestGroup group)
	{
		QuestCollection collection = GetQuestCollectionForQuestGroup(group);
		return collection != null ? collection.GetQuestsToComplete() : new List<QuestData>();
	}

	public static void IncreaseProgressOfQuest(QuestData quest, int amount)
	{
		quest.CurrentProgress = Math.Min(quest.MaxProgress, quest.CurrentProgress + amount);
	}

	/// <summary>Adds the amount to the progress of each of the current user's unfinished quests of the type, daily ones too (gold earned, damage dealt).</summary>
	public static void AddQuestProgress(QuestType type, int amount)
	{
		foreach (QuestData quest in GetCurrentQuests(true))
		{
			if (quest.Type == type && !quest.IsCompleted())
			{
				IncreaseProgressOfQuest(quest, amount);
			}
		}
	}

	/// <summary>
	/// Gives a completed, unclaimed quest's reward to the current user, takes it off the quests in progress and stores
	/// the profile; onFinish gets whether the claim was made (false for an unfinished or claimed quest).
	/// </summary>
	public static void ClaimPrize(QuestData quest, Action<bool> onFinish)
	{
		if (quest.IsClaimed || !quest.IsCompleted())
		{
			onFinish(false);
			return;
		}
		quest.IsClaimed = true;
		RewardGiver.AddAwardsToPlayerInfo(new AwardData(new List<int> { quest.RewardId }), true);
		QuestPath path = GetQuestCollectionForQuestGroup(quest.Group) as QuestPath;
		if (path != null)
		{
			path.RemoveCurrentQuest(quest);
		}
		PlayerInfoSynchronizer.Synchronize(delegate() { onFinish(true); });
	}

	/// <summary>Stores the profile, with the quests' states, on the server, then calls onFinish.</summary>
	public static void Synchronize(ActionDelegate onFinish = null)
	{
		PlayerInfoSynchronizer.Synchronize(onFinish);
	}

	/// <summary>Logs each of the current user's quest collections with its quests (the debug panels).</summary>
	public static void PrintAllQuests()
	{
		foreach (QuestGroup group in Enum.GetValues(typeof(QuestGroup)))
		{
			QuestCollection collection = GetQuestCollectionForQuestGroup(group);
			if (collection != null)
			{
				UnityEngine.Debug.Log(group + ": " + string.Join(", ", collection.GetQuestsList().ConvertAll(quest => quest.ToString()).ToArray()));
			}
		}
	}

	/// <summary>The quest's text with its target in place of [X].</summary>
	public static string FillQuestText(QuestData quest, string text)
	{
		return text.Replace("[X]", quest.MaxProgress.ToString());
	}

	/// <summary>A collection of questsNum quests (with randomizeQuestsNum, 1 to questsNum) of random types and targets, for the debug panels.</summary>
	public static QuestCollection CreateRandomCollection(int questsNum, bool randomizeQuestsNum)
	{
		QuestCollection collection = new QuestCollection();
		int count = randomizeQuestsNum ? UnityEngine.Random.Range(1, questsNum + 1) : questsNum;
		Array types = Enum.GetValues(typeof(QuestType));
		for (int i = 0; i < count; i++)
		{
			QuestData quest = new QuestData((QuestType)types.GetValue(UnityEngine.Random.Range(0, types.Length)), 0);
			quest.MaxProgress = UnityEngine.Random.Range(1, 10);
			quest.EditorId = i + 1;
			collection.AddQuest(quest);
		}
		return collection;
	}
}
