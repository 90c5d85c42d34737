using UnityEngine;

/// <summary>
/// The touches of a card in the card album: a tap is a click; a press that moves picks the card up, it follows the
/// finger, and the release drops it. The album part that shows the card hears of each step (AttachDelegates).
/// </summary>
public class CardBehavior : MenuElement
{
	public delegate void CardDelegate(Card card);
	public delegate void CardCellDelegate(Card card, int column, int row);
	public delegate void CardReleaseDelegate(Card card, int column, int row, DynamicTable table);

	/// <summary>A card that may not be picked up (a card in the melt slot): it takes taps only.</summary>
	public bool BlockMoving;

	private CardDelegate onPress;
	private CardDelegate onClick;
	private CardCellDelegate onPickup;
	private CardDelegate onMove;
	private CardReleaseDelegate onRelease;

	private bool isPressed;
	private bool isMoving;
	private Vector3 lastPosition;
	private int column;
	private int row;
	private DynamicTable table;

	public Card Card
	{
		get { return GetComponent<Card>(); }
	}

	public void AttachDelegates(CardDelegate onPress, CardDelegate onClick, CardCellDelegate onPickup, CardDelegate onMove, CardReleaseDelegate onRelease)
	{
		this.onPress = onPress;
		this.onClick = onClick;
		this.onPickup = onPickup;
		this.onMove = onMove;
		this.onRelease = onRelease;
	}

	public override bool CheckEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press)
		{
			Bounds bounds = GetComponent<Renderer>().bounds;
			return !isPressed && e.WorldPosition.x >= bounds.min.x && e.WorldPosition.x <= bounds.max.x && e.WorldPosition.y >= bounds.min.y && e.WorldPosition.y <= bounds.max.y;
		}
		return isPressed && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		Vector3 position = e.WorldPosition;
		if (e.Type == MenuEventType.Press)
		{
			isPressed = true;
			isMoving = false;
			lastPosition = position;
			if (onPress != null)
			{
				onPress(Card);
			}
		}
		else if (e.Type == MenuEventType.Move)
		{
			if (BlockMoving)
			{
				return;
			}
			if (!isMoving)
			{
				// The cell that the card came from: the gallery takes the card back there when it is refused.
				isMoving = true;
				DynamicTableElement cell = gameObject.GetComponentInAncestor<DynamicTableElement>();
				table = cell != null ? cell.Table : null;
				column = cell != null ? cell.ColumnIndex : -1;
				row = cell != null ? cell.RowIndex : -1;
				transform.parent = gameObject.GetComponentInAncestor<TouchMenuManager>().transform;
				if (onPickup != null)
				{
					onPickup(Card, column, row);
				}
			}
			transform.position += new Vector3(position.x - lastPosition.x, position.y - lastPosition.y, 0f);
			lastPosition = position;
			if (onMove != null)
			{
				onMove(Card);
			}
		}
		else
		{
			isPressed = false;
			if (isMoving)
			{
				isMoving = false;
				if (onRelease != null)
				{
					onRelease(Card, column, row, table);
				}
			}
			else if (onClick != null)
			{
				onClick(Card);
			}
		}
	}
}
