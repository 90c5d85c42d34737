/// <summary>
/// A quest group that the player walks through in order, one quest after another
/// (QuestInterface.IsQuestGroupStoredAsPath tells which groups are paths).
/// </summary>
public class QuestPath : QuestCollection
{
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
}
