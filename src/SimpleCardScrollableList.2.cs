/*
 * Shows cards in a single horizontally scrolling row built on DynamicTable. SetContent fills one
 * cell per card with SimpleCardElement data that shares one pool, then keeps the cards in an
 * array. Pressing a card's button with special value 2 stops any scrolling and, two frames later,
 * opens the zoom menu at that card's index. With anchoring on, ConstraintPosition snaps the scroll
 * target so that the nearest cell sits at the anchor offset. Awake must run before SetContent,
 * because SetContent hands the pool to every cell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SimpleCardScrollableList : DynamicTable
{
	public tk2dSprite Slider;

	public tk2dSprite ShadowPrefab;

	private AbstractPool<DynamicTableElement> pool;

	private float cardWidth = 1f;

	private float distanceBetweenCards = 0.2f;

	private float sliderPosition = -1f;

	private float sliderSize = 0.02f;

	private bool anchorEnabled;

	private float anchorPosition;

	private CardData[] allCards;

	private string zoomTitle = string.Empty;

	public float CardWidth
	{
		get
		{
			return cardWidth;
		}
		set
		{
			cardWidth = value;
		}
	}

	public float DistanceBetweenCards
	{
		get
		{
			return distanceBetweenCards;
		}
		set
		{
			distanceBetweenCards = value;
		}
	}

	public float SliderPosition
	{
		get
		{
			return sliderPosition;
		}
		set
		{
			sliderPosition = value;
		}
	}

	public float SliderSize
	{
		get
		{
			return sliderSize;
		}
		set
		{
			sliderSize = value;
		}
	}

	public bool AnchorEnabled
	{
		get
		{
			return anchorEnabled;
		}
		set
		{
			anchorEnabled = value;
			UpdatePositionConstraints();
		}
	}

	public float AnchorPosition
	{
		get
		{
			return anchorPosition;
		}
		set
		{
			anchorPosition = value;
			UpdatePositionConstraints();
		}
	}

	public string ZoomTitle
	{
		get
		{
			return zoomTitle;
		}
		set
		{
			zoomTitle = value;
		}
	}

	public void Awake()
	{
		// Every cell's logic data gets this one pool, whose objects are created under this table's
		// transform.
		pool = new GameObjectWithScriptPool<DynamicTableElement, SimpleCardElement>(base.transform);
		SetTargetPositionConstraint(ConstraintPosition);
	}

	public override void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
		if (element is ProcedurallyAnimatedButton && evt.Type == MenuEventType.Special && evt.SpecialValue == 2)
		{
			CancelSwipe();
			CancelTouch();
			MainMenuManager.Instance.EnableInput = false;
			// Runs two frames later with input disabled, so the cancelled swipe and touch settle
			// first; input comes back whether or not the zoom then opens.
			Scheduler.Instance.AddTaskAtFrame(2, delegate
			{
				MainMenuManager.Instance.EnableInput = true;
				if (!IsTargeting)
				{
					SimpleCardElement componentInAncestor = GameObjectHelper.GetComponentInAncestor<SimpleCardElement>(element.gameObject);
					if (componentInAncestor != null)
					{
						CardData cardToZoom = (componentInAncestor.Data as SimpleCardElement.LogicData).Card;
						// The search compares by reference, so a card that is not in allCards
						// gives index -1.
						int i = Array.FindIndex(allCards, (CardData c) => (object)c == (object)cardToZoom);
						cardToZoom = null;
						ZoomMenu.Instance.StartZoom(ZoomTitle, allCards, i, CardSpecialAction.None, null, null, null, null, null);
					}
				}
			});
		}
	}

	public void SetContent(List<CardData> cards)
	{
		StartModify();
		// The column pitch is the card width plus the gap: with the defaults, 1 + 0.2 gives 1.2
		// units per cell.
		InitializeRegularGrid(cards.Count, 1, CardWidth + DistanceBetweenCards, VisiblePartHeight);
		for (int num = 0; num < cards.Count; num++)
		{
			SimpleCardElement.LogicData logicData = new SimpleCardElement.LogicData();
			logicData.Card = cards[num];
			logicData.Width = CardWidth;
			logicData.Pool = pool;
			logicData.ShadowPrefab = ShadowPrefab;
			SetCellData(num, 0, logicData);
		}
		EndModify();
		if (Slider != null)
		{
			SetScrollBarX(Slider.gameObject, 0.02f, 0.98f, sliderPosition, SliderSize);
		}
		// The array is taken after EndModify, and the zoom menu finds cards in it by index.
		allCards = cards.ToArray();
	}

	private Vector2 ConstraintPosition(DynamicTable table, Vector2 position)
	{
		if (!anchorEnabled)
		{
			return position;
		}
		int row;
		int column;
		bool ok;
		// The query point is moved right by anchorPosition, so the lookup finds the cell nearest
		// the anchor rather than the table's origin.
		table.GetNearestCell(table.Root.position + new Vector3(position.x + anchorPosition, 0f, 0f), out row, out column, out ok);
		// Subtracting the anchor places the found cell at the anchor point; only x snaps, and y
		// keeps the incoming value.
		Vector3 cellPosition = table.GetCellPosition(row, 0) - new Vector2(anchorPosition, 0f);
		cellPosition.y = position.y;
		return cellPosition;
	}

	private void UpdatePositionConstraints()
	{
		if (anchorEnabled)
		{
			// The limits move by the anchor offset: an anchor of 0.5 with a visible width of 4
			// gives a range of -0.5 to 3.5.
			MinPositionCorrect = new Vector2(0f - anchorPosition, 0f);
			MaxPositionCorrect = new Vector2(VisiblePartWidth - anchorPosition, 0f);
		}
		else
		{
			MinPositionCorrect = Vector2.zero;
			MaxPositionCorrect = Vector2.zero;
		}
	}
}
