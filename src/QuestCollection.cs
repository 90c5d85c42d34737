using System.Collections.Generic;
using Sfs2X.Util;

/// <summary>
/// The quests of one quest group, in the order the configuration gives them (QuestInterface keeps one per group).
/// </summary>
public class QuestCollection
{
	protected List<QuestData> quests = new List<QuestData>();

	public List<QuestData> GetQuestsList()
	{
		return quests;
	}

	/// <summary>Adds the quest at the end; with synchronize the profile is then stored on the server.</summary>
	public void AddQuest(QuestData quest, bool synchronize = false)
	{
		quests.Add(quest);
		if (synchronize)
		{
			QuestInterface.Synchronize();
		}
	}

	public void AddQuests(QuestCollection collection)
	{
		quests.AddRange(collection.GetQuestsList());
	}

	/// <summary>The quests the player is on: here every quest not yet claimed.</summary>
	public virtual List<QuestData> GetQuestsToComplete()
	{
		return quests.FindAll(quest => !quest.IsClaimed);
	}

	/// <summary>The quests' states in bytes: a count, then each quest's length and bytes.</summary>
	public virtual ByteArray ToByteArrayOptimized()
	{
		ByteArray bytes = new ByteArray();
		bytes.WriteByte((byte)quests.Count);
		foreach (QuestData quest in quests)
		{
			ByteArray questBytes = quest.ToByteArrayOptimized();
			bytes.WriteShort((short)questBytes.Length);
			bytes.WriteBytes(questBytes.Bytes);
		}
		return bytes;
	}
}
