using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The quest tab's list: one row (QuestTableElement) for each quest in progress of the quest groups, in the order
/// QuestInterface gives them.
/// </summary>
public class QuestTable : DynamicTable
{
	public GameObject QuestElementPrefab;
	public Transform PoolObjectRoot;
	/// <summary>A row's height and the list's visible height, in shares of the menu camera's height.</summary>
	public float RowHeight = 0.12f;
	public float VisibleHeight = 0.6f;

	private AbstractPool<DynamicTableElement> pool;

	/// <summary>Whether the list shows the quest: a quest group's quest, unclaimed, that can be taken on now.</summary>
	public static bool CanQuestBeAddedToTable(QuestData quest)
	{
		return !QuestInterface.IsDailyQuestsGroup(quest.Group) && !quest.IsClaimed && quest.CanBeActivated();
	}

	/// <summary>The list's visible width and height.</summary>
	public Vector2 GetVisibleArea()
	{
		Vector3 screen = PositionHelper.GetSize(MenuCamera);
		return new Vector2(screen.x, VisibleHeight * screen.y);
	}

	/// <summary>Shows a row for each of the quests that the list takes (CanQuestBeAddedToTable).</summary>
	public void SetContent(List<QuestData> quests)
	{
		List<QuestData> shown = quests.FindAll(CanQuestBeAddedToTable);
		Vector3 screen = PositionHelper.GetSize(MenuCamera);
		pool = pool ?? new PrefabComponentPool<DynamicTableElement>(QuestElementPrefab, PoolObjectRoot);

		Clear();
		StartModify();
		VisiblePartWidth = screen.x;
		VisiblePartHeight = VisibleHeight * screen.y;
		InitializeRegularGrid(1, shown.Count, VisiblePartWidth, RowHeight * screen.y);
		for (int i = 0; i < shown.Count; i++)
		{
			SetCellData(0, i, new QuestTableElementData { Quest = shown[i], Pool = pool });
		}
		EndModify();
	}
}
