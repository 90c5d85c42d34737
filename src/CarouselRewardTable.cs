/*
 * Shows a horizontally scrolling one-row table of rewards inside a window. Init takes the parent
 * object and a mode flag, then builds the table, the reward creator with aspect-ratio scales, and
 * a pool whose template is a carousel cell for mode 1 or an award table cell otherwise.
 * CreateDataFromOffer or CreateDataFromDaily then fills dataList with one cell per id or tier and
 * sets the column count. FitToBox reparents everything into the box and lays out the table, so
 * data must be created before FitToBox. With no data, the table shows ten cells of random ids.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarouselRewardTable : IWindowContent
{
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
			// Carousel settings apply only when the template carries a CarouselAwardDancing;
			// other templates, such as AwardTableElement, are returned as created.
			DynamicTableElement element = base.CreateElement();
			CarouselAwardDancing carouselAwardDancing = element as CarouselAwardDancing;
			if (carouselAwardDancing == null)
			{
				return element;
			}
			carouselAwardDancing.creator = rewardCreator;
			// Cell width and height as fractions of the camera size, matching the 0.22 used for
			// the row height.
			carouselAwardDancing.sizeOfRowAndColumn = new Vector3(0.22f, 0.22f, 1f);
			return carouselAwardDancing;
		}
	}

	private GameObject parent;

	public DynamicTable Table;

	public GameObject RewardItemPrefab;

	private GameRewardsCreator rewardCreator;

	private AbstractPool<DynamicTableElement> elementsPool;

	private List<AwardTableData> dataList = new List<AwardTableData>();

	private int rowCount = 1;

	/// <summary>
	/// The default count, used only when no data method has run.
	/// </summary>
	private int colCount = 10;

	public float sizeOfRows = 0.22f;

	public float sizeOfCol = ConvertHelper.LerpBetween(0.205f, 0.205f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);

	private float sizeOfOrnament = 0.12f;

	/// <summary>
	/// Every reward scale is a base value lerped by aspect ratio, times this factor; gold at 3:4 is
	/// 0.45 * 1.59 = 0.7155.
	/// </summary>
	private float ScaleAll => ConvertHelper.LerpBetween(1.59f, 1.45f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);

	private float RewardGoldScale => ConvertHelper.LerpBetween(0.45f, 0.58f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;

	private float RewardBoosterScale => ConvertHelper.LerpBetween(0.5f, 0.5f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;

	private float RewardCardScale => ConvertHelper.LerpBetween(0.85f, 0.85f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;

	private float RewardShardScale => ConvertHelper.LerpBetween(0.45f, 0.56f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;

	private float RewardGoldDoublerScale => ConvertHelper.LerpBetween(0.5f, 0.5f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;

	private float RewardRandomCardScale => ConvertHelper.LerpBetween(0.459f, 0.52f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16) * ScaleAll;

	public void Init(params object[] parameters)
	{
		parent = (GameObject)parameters[0];
		CreateDynamicTable();
		GameObject gameObject = new GameObject();
		// The mode flag arrives as an object and is parsed from its string form, so it must read
		// as an integer.
		if (int.Parse(parameters[1].ToString()) == 1)
		{
			gameObject.AddComponent<CarouselAwardDancing>();
		}
		else
		{
			gameObject.AddComponent<AwardTableElement>();
		}
		CreateRewardCreator(RewardGoldScale, RewardShardScale, RewardCardScale, RewardBoosterScale, RewardGoldDoublerScale, RewardRandomCardScale);
		// The pool's cells hang under the table's parent and share this reward creator.
		elementsPool = new RewardElementsPool(gameObject, Table.transform.parent, rewardCreator);
	}

	public void CreateDataFromOffer(List<int> listOfIDs)
	{
		colCount = listOfIDs.Count;
		for (int i = 0; i < listOfIDs.Count; i++)
		{
			dataList.Add(new AwardTableData(new int[1]
			{
				listOfIDs[i]
			}));
		}
	}

	public void CreateDataFromDaily(List<DailyQuestRewardsTier> list)
	{
		colCount = list.Count;
		for (int i = 0; i < list.Count; i++)
		{
			// Daily cells keep their tier, so AwardTableElement can take awards from the tier and
			// claim it by points.
			AwardTableData awardTableData = new AwardTableData(list[i].AwardIds.ToArray(), list[i].Points, WhatBackground(list[i]))
			{
				RewardsTier = list[i]
			};
			dataList.Add(awardTableData);
		}
	}

	private int WhatBackground(DailyQuestRewardsTier tier)
	{
		return 0;
	}

	public void FitToBox(GameObject box)
	{
		// Reparents the creator and the table into the box before the layout, which positions the
		// table relative to the box.
		rewardCreator.transform.parent = box.transform;
		Table.transform.parent = box.transform;
		Table.transform.localPosition = new Vector3(ConvertHelper.LerpBetween(0.03f, 0f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16), 0f, -0.03f);
		InitializeTable();
		PositionHelper.AdjustElement(Table.gameObject, PositionHelper.Center, box, new Vector3(0f, ConvertHelper.LerpBetween(0.61f, 0.62f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16)), Axis.Y);
	}

	public bool OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		return false;
	}

	private void InitializeTable()
	{
		// All grid changes happen between StartModify and EndModify, and the touch box is fitted
		// only after the visible size and cells are set.
		Table.StartModify();
		Table.InitializeRegularGrid(colCount, rowCount, Table.VisiblePartWidth, Table.VisiblePartHeight);
		Table.SetDimension(colCount, rowCount);
		// The visible area is 0.7 of the camera width and 0.3 of its height, and scrolling is
		// allowed only along X.
		Table.VisiblePartWidth = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * 0.7f;
		Table.VisiblePartHeight = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y * 0.3f;
		Table.AllowMoveY = false;
		Table.AllowMoveX = true;
		FillWithData();
		Table.FitTouchboxToVisiblePart();
		Table.EndModify();
	}

	private void CreateRewardCreator(float goldScale, float shardScale, float cardScale, float boosterScale, float goldDoublerScale, float randomCardScale)
	{
		GameObject original = DynamicAssetsManager.Instance.Assets["Rewards"].Load<GameObject>();
		rewardCreator = UnityEngine.Object.Instantiate(original).GetComponent<GameRewardsCreator>();
		rewardCreator.GoldScale = new Vector3(goldScale, goldScale, goldScale);
		rewardCreator.ShardsScale = new Vector3(shardScale, shardScale, shardScale);
		rewardCreator.CardScale = new Vector3(cardScale, cardScale, cardScale);
		rewardCreator.BoosterScale = new Vector3(boosterScale, boosterScale, boosterScale);
		rewardCreator.GoldDoublerScale = new Vector3(goldDoublerScale, goldDoublerScale, goldDoublerScale);
		rewardCreator.RandomCardsScale = new Vector3(randomCardScale, randomCardScale, randomCardScale);
		rewardCreator.cardsCircleScale = ConvertHelper.LerpBetween(1.62f, 1.62f, ConvertHelper.AspectRatio.ar3_4, ConvertHelper.AspectRatio.ar9_16);
		rewardCreator.ShadowYPosition = new Vector3(9999f, 9999f, 9999f);
		rewardCreator.goldShift = new Vector3(0f, 0.1f);
		rewardCreator.PrepareForShowAnimation = false;
	}

	private void FillWithData()
	{
		DynamicTable.RowData rowData = Table.GetRowData(0);
		rowData.Height = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).y * sizeOfRows;
		Table.SetRowData(0, rowData);
		for (int i = 0; i < colCount; i++)
		{
			// Indexing dataList by column relies on colCount coming from the same list; without
			// data, each cell gets one random id from GetTestTable.
			AwardTableData data = ((dataList.Count != 0) ? dataList[i] : new AwardTableData(GetTestTable()));
			// The table builds each cell from this pool.
			data.Pool = elementsPool;
			Table.SetCellData(i, 0, data);
			DynamicTable.ColumnData columnData = Table.GetColumnData(i);
			// Column width scales with the cell's award count: three ids give 3 * 0.205 = 0.615 of
			// the camera width.
			columnData.Width = PositionHelper.GetSize(MainMenuManager.Instance.MenuCamera).x * sizeOfCol * (float)data.awardsIds.Length;
			Table.SetColumnData(i, columnData);
		}
	}

	private int[] GetTestTable()
	{
		int num = 1;
		int[] array = new int[num];
		for (int i = 0; i < array.Length; i++)
		{
			// Fills the single slot with an id drawn from TequilaRandom between 10 and 50.
			array[i] = TequilaRandom.Main.Range(10, 50);
		}
		return array;
	}

	private void CreateDynamicTable()
	{
		GameObject gameObject = new GameObject("Table");
		gameObject.transform.parent = parent.transform;
		Table = gameObject.AddComponent<DynamicTable>();
		Table.AllowScrollWhenEverythingIsVisible = true;
		gameObject.gameObject.AddComponent<AutomaticRetriver>();
		// Runs after the DynamicTable and AutomaticRetriver are attached, so the TouchMenuManager
		// above the table retrieves elements with them in place.
		gameObject.GetComponentInAncestor<TouchMenuManager>().RetrieveElements();
	}
}
