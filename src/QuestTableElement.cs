using UnityEngine;

/// <summary>A row of the quest list: the quest it shows.</summary>
public class QuestTableElementData : DynamicTableElementData
{
	public QuestData Quest;
}

/// <summary>
/// A row of the quest list (QuestTable): the quest's name, its progress and a mark on a quest not yet opened.
/// Tapping it (its object's name holds "QuestTableElement") opens the quest's details.
/// </summary>
public class QuestTableElement : DynamicTableElement
{
	/// <summary>Whether rows filled from now on fill their progress bar from empty (QuestTab sets it on reload).</summary>
	public static bool ShouldAnimateProgressBar;

	public TextMeshWrapper TitleText;
	public QuestProgressBar ProgressBar;
	public GameObject NewMark;

	public QuestData GetQuestData()
	{
		return (Data as QuestTableElementData).Quest;
	}

	protected override void DoInitialize(DynamicTableElementData data)
	{
		QuestData quest = (data as QuestTableElementData).Quest;
		TitleText.Text = QuestInterface.FillQuestText(quest, LanguageManager.Instance.Text[Sheet.Quests, quest.TextIdQuestDescription]);
		NewMark.SetActive(!quest.HadDescriptionDisplayed());
		ProgressBar.SetProgress(quest, ShouldAnimateProgressBar);
		if (ShouldAnimateProgressBar)
		{
			ProgressBar.Animate(true, 0.5f, null);
		}
	}
}
