using System.Collections.Generic;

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
}
