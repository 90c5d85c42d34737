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
			foreach (QuestData quest in collection.GetQuestsList())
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
}
