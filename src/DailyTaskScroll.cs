/*
 * Runs the daily-quest carousel: a DynamicTable of three columns for the Easy, Normal and Hard
 * quests, styled by a horizontal carousel behaviour. The owning tab calls CreateCarousel after
 * instantiating it, passes its menu events to OnMenuEvent and uses the targeting and index methods
 * to choose the centred quest. Press state from OnMenuEvent and the timer in Update together tell
 * a short tap from a drag. A tap recentres on the tapped quest. The quest button either claims a
 * finished quest, then calls the tab's claim callback, or sends the player to that quest's screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyTaskScroll : MonoBehaviour
{
	[SerializeField]
	private GameObject TaskScrollElementPrefab;

	private AbstractPool<DynamicTableElement> elementsPool;

	private bool isPressedNow;

	private float pressTime;

	/// <summary>
	/// Taken from the same GameObject in Awake, so the prefab needs a DynamicTable and a
	/// DynamicTableHorizontalCarouselAlikeBehaviour.
	/// </summary>
	private DynamicTable Table;

	private ActionDelegate onClaim;

	public void Awake()
	{
		Table = GetComponent<DynamicTable>();
		DynamicTableHorizontalCarouselAlikeBehaviour component = GetComponent<DynamicTableHorizontalCarouselAlikeBehaviour>();
		// Both ends of the interpolation are 0.6, so the size factor is 0.6 on every screen.
		component.SizeFactorPerUnit = ConvertHelper.LerpBetween(0.6f, 0.6f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		component.ZShiftFactorPerUnit = 0.1f;
		component.XShiftFactorPerUnit = ConvertHelper.LerpBetween(-0.17f, -0.15f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
	}

	/// <summary>
	/// The table has three columns, or with onlyEasy one, column 0, for the Easy quest. Buttons
	/// controls whether cells show their buttons.
	/// </summary>
	public void CreateCarousel(bool buttons = true, bool onlyEasy = false)
	{
		Table.Clear();
		Table.StartModify();
		// The quest at Position is the centred one: the cells on both sides are made, and scrolling goes half the
		// visible width past each end, as for the rewards track.
		Table.DisableManageElements = true;
		Table.MinPositionCorrect = new Vector2(-0.5f * Table.VisiblePartWidth, 0f);
		Table.MaxPositionCorrect = new Vector2(0.5f * Table.VisiblePartWidth, 0f);
		Table.SetDimension(onlyEasy ? 1 : 3, 1);
		DynamicTable.RowData rowData = Table.GetRowData(0);
		rowData.Height = 1.5f;
		rowData.TopPadding = (rowData.BottomPadding = 0f);
		Table.SetRowData(0, rowData);
		elementsPool = new PrefabComponentPool<DynamicTableElement>(TaskScrollElementPrefab, Table.Root, null);
		DailyQuestData[] array;
		if (onlyEasy)
		{
			array = new DailyQuestData[1] { DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Easy) };
		}
		else
		{
			array = new DailyQuestData[3]
			{
				DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Easy),
				DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Normal),
				DailyQuestInterface.GetCurrentDailyQuest(DailyQuestType.Hard)
			};
		}
		for (int i = 0; i < array.Length; i++)
		{
			DynamicTable.ColumnData columnData = Table.GetColumnData(i);
			columnData.Width = 0.8f;
			columnData.LeftPadding = (columnData.RightPadding = 0f);
			Table.SetColumnData(i, columnData);
			DailyQuestTableElementData dailyQuestTableElementData = new DailyQuestTableElementData();
			dailyQuestTableElementData.dailyQuestData = array[i];
			dailyQuestTableElementData.HasButtons = buttons;
			dailyQuestTableElementData.Pool = elementsPool;
			Table.SetCellData(i, 0, dailyQuestTableElementData);
		}
		Table.EndModify();
		// The listener's press and finish callbacks send the centred quest to the background while
		// the carousel moves and back to the foreground when it settles.
		Table.AddListener(new DailyQuestElementListener(onPressDelegate, onFinishDelegate));
	}

	/// <summary>
	/// Press time grows only while a press is held and is zeroed on the first frame after release.
	/// </summary>
	public void Update()
	{
		if (isPressedNow)
		{
			pressTime += Time.deltaTime;
		}
		else
		{
			pressTime = 0f;
		}
	}

	public void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (evt.Type == MenuEventType.Press && !isPressedNow)
		{
			isPressedNow = true;
		}
		else if (evt.Type == MenuEventType.Release && isPressedNow)
		{
			isPressedNow = false;
		}
		// A release under 0.15 s counts as a tap. The release above has just cleared isPressedNow,
		// but pressTime keeps its value until the next Update, so the check still sees the press
		// length.
		if (element.name.StartsWith("DailyTaskCarouselElement") && evt.Type == MenuEventType.Release && pressTime < 0.15f)
		{
			DailyQuestElement questElement = element.gameObject.GetComponentInParent<DailyQuestElement>();
			if (questElement != null)
			{
				int col;
				bool found;
				int row;
				// The tapped element's data is looked up to get its column. Targeting goes through
				// Scheduler at frame 0.
				Table.FindCellData((DynamicTableElementData d) => d == questElement.Data, out found, out col, out row);
				Scheduler.Instance.AddTaskAtFrame(0, delegate
				{
					TargetToQuest(col);
				});
			}
		}
		if (!(element is RectangleButton) || evt.Type != MenuEventType.Special || evt.SpecialValue != 2)
		{
			return;
		}
		DailyQuestElement componentInParent = element.transform.GetComponentInParent<DailyQuestElement>();
		if (!(componentInParent != null))
		{
			return;
		}
		DailyQuestTableElementData dailyQuestTableElementData = componentInParent.Data as DailyQuestTableElementData;
		// A quest at full progress is claimed; the loading overlay stays up until the server
		// callback, which then runs onClaim. The analytics event is posted right away, not in that
		// callback.
		if (dailyQuestTableElementData.dailyQuestData.GetCurrentProgress() == dailyQuestTableElementData.dailyQuestData.GetMaxProgress())
		{
			Loading.Instance.Show(this);
			DailyQuestInterface.ClaimDailyQuest(dailyQuestTableElementData.dailyQuestData, true, delegate
			{
				Loading.Instance.Hide(this);
				onClaim();
			});
			SwrveEventsDictionary.TAVERN_DAILY_QUESTS_TASK_CLAIMED.post(new Tuple<string, string>("difficulty", dailyQuestTableElementData.dailyQuestData.Type.ToString()), new Tuple<string, string>("cycle", DailyQuestInterface.GetCurrentRewardsCycle().Id.ToString()));
		}
		else if (QuestHelper.CanGoToQuestScreenWithCurrentDeck(dailyQuestTableElementData.dailyQuestData.GetQuestData()))
		{
			QuestHelper.GoToQuestTargetScreen(dailyQuestTableElementData.dailyQuestData.GetQuestData());
		}
		else
		{
			CardMenuHelper.InformAboutIncorrectDeck();
		}
	}

	/// <summary>
	/// Every other created element goes to the background before the table moves, and the chosen
	/// one comes forward last. The index must be an existing column.
	/// </summary>
	public void TargetToQuest(int index)
	{
		DailyQuestElement dailyQuestElement = Table.GetCellElement(index, 0) as DailyQuestElement;
		foreach (DynamicTableElement currentlyCreatedElement in Table.GetCurrentlyCreatedElements())
		{
			if (currentlyCreatedElement != dailyQuestElement)
			{
				(currentlyCreatedElement as DailyQuestElement).MakeInBackground();
			}
		}
		Table.TargetToPosition(Table.GetCellPosition(index, 0));
		dailyQuestElement.MakeInForeground();
	}

	public List<DailyQuestData> GetCurrentQuests()
	{
		List<DailyQuestData> list = new List<DailyQuestData>();
		for (int i = 0; i < Table.GetCurrentlyCreatedElements().Count; i++)
		{
			DailyQuestTableElementData dailyQuestTableElementData = Table.GetCurrentlyCreatedElements()[i].Data as DailyQuestTableElementData;
			if (dailyQuestTableElementData != null)
			{
				list.Add(dailyQuestTableElementData.dailyQuestData);
			}
		}
		return list;
	}

	/// <summary>
	/// Setting the x position first means the following TargetToQuest starts already at its target.
	/// </summary>
	public void TargetToQuestImmediately(int index)
	{
		Table.Position = new Vector2(Table.GetCellPosition(index, 0).x, Table.Position.y);
		TargetToQuest(index);
	}

	public void SetOnClaimDelegate(ActionDelegate onClaim)
	{
		this.onClaim = onClaim;
	}

	/// <summary>
	/// Returns the column of the cell nearest the content point at the table's corner (Position's x), at any scale.
	/// </summary>
	public int GetCenterQuestIndex()
	{
		int column;
		int row;
		bool found;
		Table.GetNearestCell(Table.Root.TransformPoint(Table.Position.x, 0f, 0f), out column, out row, out found);
		return column;
	}

	/// <summary>
	/// For the rebuild, the size factor is set to 1 and reapplied, so cells reinitialize at
	/// unscaled size. The saved factor is then restored. The loop assumes the three columns
	/// CreateCarousel makes by default.
	/// </summary>
	public void Reinitialize()
	{
		DynamicTableHorizontalCarouselAlikeBehaviour component = GetComponent<DynamicTableHorizontalCarouselAlikeBehaviour>();
		float sizeFactorPerUnit = component.SizeFactorPerUnit;
		component.SizeFactorPerUnit = 1f;
		component.OnPositionChanged(true, Vector2.zero);
		for (int i = 0; i < 3; i++)
		{
			Table.GetCellElement(i, 0).Reinitialize();
			(Table.GetCellElement(i, 0) as DailyQuestElement).MakeInBackground();
		}
		(Table.GetCellElement(GetCenterQuestIndex(), 0) as DailyQuestElement).MakeInForeground();
		component.SizeFactorPerUnit = sizeFactorPerUnit;
		component.OnPositionChanged(true, Vector2.zero);
	}

	private void onPressDelegate()
	{
		(Table.GetCellElement(GetCenterQuestIndex(), 0) as DailyQuestElement).MakeInBackground();
	}

	private void onFinishDelegate()
	{
		(Table.GetCellElement(GetCenterQuestIndex(), 0) as DailyQuestElement).MakeInForeground();
	}
}
