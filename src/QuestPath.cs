using System.Collections.Generic;

/// <summary>
/// A quest group that the player walks through in order, one quest after another
/// (QuestInterface.IsQuestGroupStoredAsPath tells which groups are paths).
/// </summary>
public class QuestPath : QuestCollection
{
	/// <summary>Where the path's generic quests begin (short.MaxValue when it has none).</summary>
	public short GenericQuestsIndex = short.MaxValue;
	/// <summary>The path's quests that the player is on, at most QuestShuffleList.MAX_QUESTS_FOR_SHUFFLE.</summary>
	private QuestShuffleList currentQuests = new QuestShuffleList();

	/// <summary>How many quests of the path the player has finished, that is claimed.</summary>
	public int GetQuestsCompletedCount()
	{
		int count = 0;
		foreach (QuestData quest in quests)
		{
			if (quest.IsClaimed)
			{
				count++;
			}
		}
		return count;
	}

	public QuestShuffleList GetQuestShuffleList()
	{
		return currentQuests;
	}

	public void SetCurrentQuests(QuestShuffleList shuffleList)
	{
		currentQuests = shuffleList;
	}

	/// <summary>The current quests, topped up with the next quests of the path when fewer are held.</summary>
	public override List<QuestData> GetQuestsToComplete()
	{
		int next = currentQuests.MaxQuestPosition + 1;
		while (currentQuests.GetQuestsCount() < QuestShuffleList.MAX_QUESTS_FOR_SHUFFLE && next < quests.Count)
		{
			if (!quests[next].IsClaimed)
			{
				currentQuests.AddQuestFromPathPosition(quests[next], (short)next, next >= GenericQuestsIndex ? 0 : QuestShuffleList.NOT_GENERIC_ITERATION, false);
			}
			next++;
		}
		return new List<QuestData>(currentQuests.GetQuests());
	}

	/// <summary>Takes a claimed quest off the current quests.</summary>
	public void RemoveCurrentQuest(QuestData quest)
	{
		int index = currentQuests.GetQuests().IndexOf(quest);
		if (index < 0)
		{
			return;
		}
		while (currentQuests.GetCurrentQuestIndex() != index)
		{
			currentQuests.SetNextQuest();
		}
		currentQuests.RemoveCurrentQuest();
	}
}
