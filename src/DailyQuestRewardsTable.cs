/*
 * Builds a one-row, horizontally scrolling table of daily quest reward tiers inside a window box.
 * Init must run first: it creates the table, a template cell object, one GameRewardsCreator scaled
 * for the screen shape, and the cell pool that hands that creator to every cell.
 * CreateDataFromDaily turns tiers into cell data and sets the column count. FitToBox then sizes
 * and anchors the table to the box and fills it. If no tiers were given, the cells are filled with
 * random placeholder awards instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyQuestRewardsTable : IWindowContent
{
	/// <summary>
	/// Pool of reward cells. Each new cell gets the shared reward creator, plus its own description
	/// text and background, both instantiated from TavernMenu assets.
	/// </summary>
	private class RewardElementsPool : UniqueNameElementPool<DynamicTableElement>
	{
		private GameRewardsCreator rewardCreator;

		public RewardElementsPool(GameObject original, Transform root, GameRewardsCreator rewardCreator)
			: base(original, root, "reward_element")
		{
			this.rewardCreator = rewardCreator;
		}

		protected override DynamicTableElement CreateElement()
		{
			// The cast works because Init adds AwardTableElement to the template object this pool
			// copies.
			AwardTableElement awardTableElement = base.CreateElement() as AwardTableElement;
			awardTableElement.creator = rewardCreator;
			awardTableElement.AditionalContent = Object.Instantiate(DynamicAssetsManager.Instance.Assets["TavernMenu"].Load<GameObject>("DailyQuestRewardDescription")).GetComponent<SimpleTextExtra>();
			awardTableElement.Background = Object.Instantiate(DynamicAssetsManager.Instance.Assets["TavernMenu"].Load<GameObject>("DailyQuestRewardBackground")).GetComponent<AwardElementOverlay>();
			// These values match sizeOfCol and sizeOfRows on the table.
			awardTableElement.sizeOfRowAndColumn = new Vector3(0.22f, 0.3f, 1f);
			GameObjectHelper.SetLayerRecursively(awardTableElement.AditionalContent.gameObject, LayerMask.NameToLayer("Menu"));
			return awardTableElement;
		}
	}

	public DynamicTable Table;

	public GameObject RewardItemPrefab;

	private GameRewardsCreator rewardCreator;

	private AbstractPool<DynamicTableElement> elementsPool;

	private List<AwardTableData> dataList = new List<AwardTableData>();

	private int rowCount = 1;

	private int colCount = 10;

	private float sizeOfRows = 0.3f;

	private float sizeOfCol = 0.22f;

	private float sizeOfOrnament = 0.12f;

	private float ScaleAll = 1.25f;

	/// <summary>
	/// Each reward scale pairs one value with ar3_4 and one with ar9_16, then multiplies by
	/// ScaleAll. For gold, the two ends become 0.45 × 1.25 = 0.5625 and 0.58 × 1.25 = 0.725.
	/// </summary>
	private float RewardGoldScale
	{
		get
		{
			return ConvertHelper.LerpBetween(0.45f, 0.58f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;
		}
	}

	private float RewardBoosterScale
	{
		get
		{
			return ConvertHelper.LerpBetween(0.4f, 0.46f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;
		}
	}

	private float RewardCardScale
	{
		get
		{
			return ConvertHelper.LerpBetween(0.85f, 0.802f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;
		}
	}

	private float RewardShardScale
	{
		get
		{
			return ConvertHelper.LerpBetween(0.45f, 0.56f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;
		}
	}

	private float RewardGoldDoublerScale
	{
		get
		{
			// Both ends are 0.4, so this always yields 0.4 × 1.25 = 0.5.
			return ConvertHelper.LerpBetween(0.4f, 0.4f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;
		}
	}

	private float RewardRandomCardScale
	{
		get
		{
			return ConvertHelper.LerpBetween(0.43605f, 0.52f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;
		}
	}

	public void Init(params object[] parameters)
	{
		CreateDynamicTable();
		// This template object for the pool is parented under the table so it moves with it.
		GameObject gameObject = new GameObject();
		gameObject.transform.parent = Table.transform;
		gameObject.AddComponent<AwardTableElement>();
		CreateRewardCreator(RewardGoldScale, RewardShardScale, RewardCardScale, RewardBoosterScale, RewardGoldDoublerScale, RewardRandomCardScale);
		// The pool is built after CreateRewardCreator because its constructor captures
		// rewardCreator.
		elementsPool = new RewardElementsPool(gameObject, Table.Root, rewardCreator);
	}

	public void CreateDataFromDaily(List<DailyQuestRewardsTier> list)
	{
		dataList.Clear();
		// There is one column per tier. An empty list gives zero columns and an empty table.
		colCount = list.Count;
		for (int i = 0; i < list.Count; i++)
		{
			AwardTableData awardTableData = new AwardTableData(list[i].AwardIds.ToArray(), list[i].Points, WhatBackground(list[i]), list[i].IsSpecial);
			awardTableData.RewardsTier = list[i];
			dataList.Add(awardTableData);
		}
	}

	/// <summary>
	/// Picks the background index: 1 for claimed, 2 for claimable, 0 otherwise. A tier that is both
	/// claimed and claimable gets 1.
	/// </summary>
	private int WhatBackground(DailyQuestRewardsTier tier)
	{
		if (tier.IsClaimed)
		{
			return 1;
		}
		if (tier.CanBeClaimed)
		{
			return 2;
		}
		return 0;
	}

	/// <summary>
	/// Call this only after Init, and after CreateDataFromDaily for real data. The visible size
	/// must be set before InitializeTable, because the grid is built from VisiblePartWidth and
	/// VisiblePartHeight.
	/// </summary>
	public void FitToBox(GameObject box)
	{
		Table.VisiblePartWidth = PositionHelper.GetSize(box).x;
		Table.VisiblePartHeight = PositionHelper.GetSize(box).y;
		Table.FitTouchboxToVisiblePart();
		rewardCreator.transform.parent = box.transform;
		Table.transform.parent = box.transform;
		Table.transform.localPosition = new Vector3(0f, 0f, -0.03f);
		// The table's top-left corner is pinned to the box's top-left corner on X and Y. The z
		// offset set just above is not touched.
		PositionHelper.AdjustElement(Table.gameObject, PositionHelper.LeftTop, box, PositionHelper.LeftTop, Axis.X, Axis.Y);
		InitializeTable();
	}

	public bool OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		return false;
	}

	private void InitializeTable()
	{
		// Grid setup and filling happen between StartModify and EndModify.
		Table.StartModify();
		Table.InitializeRegularGrid(colCount, rowCount, Table.VisiblePartWidth, Table.VisiblePartHeight);
		Table.SetDimension(colCount, rowCount);
		// Only horizontal scrolling is allowed, since there is a single row.
		Table.AllowMoveY = false;
		Table.AllowMoveX = true;
		FillWithData();
		Table.EndModify();
	}

	private void CreateRewardCreator(float goldScale, float shardScale, float cardScale, float boosterScale, float goldDoublerScale, float randomCardScale)
	{
		rewardCreator = Object.Instantiate(DynamicAssetsManager.Instance.Assets["Rewards"].Load<GameObject>()).GetComponent<GameRewardsCreator>();
		rewardCreator.GoldScale = new Vector3(goldScale, goldScale, goldScale);
		rewardCreator.ShardsScale = new Vector3(shardScale, shardScale, shardScale);
		rewardCreator.CardScale = new Vector3(cardScale, cardScale, cardScale);
		rewardCreator.BoosterScale = new Vector3(boosterScale, boosterScale, boosterScale);
		rewardCreator.GoldDoublerScale = new Vector3(goldDoublerScale, goldDoublerScale, goldDoublerScale);
		rewardCreator.RandomCardsScale = new Vector3(randomCardScale, randomCardScale, randomCardScale);
		rewardCreator.cardsCircleScale = ConvertHelper.LerpBetween(1.62f, 1.62f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		rewardCreator.ShadowYPosition = new Vector3(9999f, 9999f, 9999f);
		rewardCreator.goldShift = new Vector3(0f, 0.1f);
		rewardCreator.DiamondOffset = new Vector3(0.05f, 0.083f);
		rewardCreator.PrepareForShowAnimation = false;
	}

	private void FillWithData()
	{
		Table.Clear();
		DynamicTable.RowData rowData = Table.GetRowData(0);
		// The row height is 30% of the menu camera's height.
		rowData.Height = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y * sizeOfRows;
		Table.SetRowData(0, rowData);
		for (int i = 0; i < colCount; i++)
		{
			// Real data is indexed by column, which is safe because colCount was set to
			// dataList.Count. With no data, each column gets random award ids and a random
			// background.
			AwardTableData awardTableData = ((dataList.Count != 0) ? dataList[i] : new AwardTableData(GetTestTable(), 1, TequilaRandom.Main.Range(0, 4), false));
			awardTableData.Pool = elementsPool;
			Table.SetCellData(i, 0, awardTableData);
			DynamicTable.ColumnData columnData = Table.GetColumnData(i);
			// Column width grows with the number of awards. For example, 2 awards give 0.22 × 2 =
			// 0.44 of the camera width.
			columnData.Width = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * sizeOfCol * (float)awardTableData.awardsIds.Length;
			Table.SetColumnData(i, columnData);
		}
	}

	private int[] GetTestTable()
	{
		// Random placeholder award ids, used only when dataList is empty.
		int num = TequilaRandom.Main.Range(1, 3);
		int[] array = new int[num];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = TequilaRandom.Main.Range(10, 50);
		}
		return array;
	}

	private void CreateDynamicTable()
	{
		GameObject gameObject = new GameObject("Table");
		Table = gameObject.AddComponent<DynamicTable>();
		// This lets the table scroll even when every column already fits in view.
		Table.AllowScrollWhenEverythingIsVisible = true;
		gameObject.gameObject.AddComponent<AutomaticRetriver>();
	}
}
