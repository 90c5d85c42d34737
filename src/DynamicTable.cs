using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling grid of cells in a menu. The table's object is the left top corner of its visible part,
/// VisiblePartWidth wide and VisiblePartHeight high (local units); columns run to the right and rows down.
/// Each cell holds a DynamicTableElementData; while a cell is in view the table shows it with an element
/// taken from the data's pool, placed at the cell's centre under Root, and gives the element back when the
/// cell leaves the view. Position is the point of the content at the corner, so GetCellPosition(c, r)
/// minus half the visible width puts that cell in the middle. A finger pressed in the touch box drags the
/// content and, released, lets it run on and come to rest within MinPosition..MaxPosition. Changes made
/// between StartModify and EndModify are laid out once, at EndModify; changes made outside at once.
/// Listeners hear of it all: those added with AddListener and the listener scripts on the table's object.
/// </summary>
public class DynamicTable : MenuElement
{
	public class ColumnData
	{
		public float Width;
		public float LeftPadding;
		public float RightPadding;
	}

	public class RowData
	{
		public float Height;
		public float TopPadding;
		public float BottomPadding;
	}

	/// <summary>Moves the running target elsewhere; handed to listeners when a target starts.</summary>
	public delegate void UpdateTargetDelegate(Vector2 targetPosition);

	/// <summary>Turns a position the table is about to move to into the one it moves to.</summary>
	public delegate Vector2 TargetPositionConstraintDelegate(DynamicTable table, Vector2 position);

	/// <summary>Seconds that a move to a target takes.</summary>
	public float TargetTime = 0.3f;

	/// <summary>A released finger's last speed carries the content on for this many seconds of it.</summary>
	public float SwipeTime = 0.2f;

	public bool AllowMoveX = true;
	public bool AllowMoveY = true;

	/// <summary>Lets the finger move the content along an axis where all of it is in view.</summary>
	public bool AllowScrollWhenEverythingIsVisible;

	/// <summary>When set, every cell that holds data keeps its element, in view or not.</summary>
	public bool DisableManageElements;

	/// <summary>Added to the computed scroll limits.</summary>
	public Vector2 MinPositionCorrect;
	public Vector2 MaxPositionCorrect;

	[SerializeField]
	private float visiblePartWidth;
	[SerializeField]
	private float visiblePartHeight;
	[SerializeField]
	private Transform root;

	private readonly List<ColumnData> columns = new List<ColumnData>();
	private readonly List<RowData> rows = new List<RowData>();
	private DynamicTableElementData[] cellData = new DynamicTableElementData[0];
	private DynamicTableElement[] cellElements = new DynamicTableElement[0];
	private readonly List<DynamicTableListener> listeners = new List<DynamicTableListener>();
	private Vector2 position;
	private int modifyDepth;
	private TargetPositionConstraintDelegate targetConstraint;

	private bool touching;
	private int touchId;
	private Vector3 lastTouch;
	private Vector2 swipeVelocity;
	private float lastMoveTime;

	private bool targeting;
	private Vector2 targetStart;
	private Vector2 targetEnd;
	private float targetElapsed;
	private ActionDelegate onTargetFinished;
	private ActionDelegate onTargetCancelled;

	private GameObject scrollBarX;
	private float scrollBarMinX;
	private float scrollBarMaxX;
	private float scrollBarY;

	/// <summary>The object that the elements sit under; it moves with the content.</summary>
	public Transform Root
	{
		get
		{
			if (root == null)
			{
				root = new GameObject("Root").transform;
				root.parent = transform;
				root.localRotation = Quaternion.identity;
				root.localScale = Vector3.one;
				root.localPosition = new Vector3(-position.x, -position.y, 0f);
			}
			return root;
		}
	}

	/// <summary>The script of the menu that holds the table.</summary>
	public MenuEventCallback MenuManager
	{
		get { return gameObject.GetComponentInAncestor<TouchMenuManager>().EventCallback; }
	}

	public float VisiblePartWidth
	{
		get { return visiblePartWidth; }
		set { visiblePartWidth = value; Refresh(); }
	}

	public float VisiblePartHeight
	{
		get { return visiblePartHeight; }
		set { visiblePartHeight = value; Refresh(); }
	}

	public int ColumnsCount
	{
		get { return columns.Count; }
	}

	public int RowsCount
	{
		get { return rows.Count; }
	}

	/// <summary>The content's point at the table's corner. Set, it moves there at once, unbounded.</summary>
	public Vector2 Position
	{
		get { return position; }
		set { SetPosition(value, false); }
	}

	public Vector2 MinPosition
	{
		get { return new Vector2(0f, Mathf.Min(0f, visiblePartHeight - ContentHeight())) + MinPositionCorrect; }
	}

	public Vector2 MaxPosition
	{
		get { return new Vector2(Mathf.Max(0f, ContentWidth() - visiblePartWidth), 0f) + MaxPositionCorrect; }
	}

	/// <summary>True while the table moves to a target.</summary>
	public bool IsTargeting
	{
		get { return targeting; }
	}

	// ---- Size and position of the visible part, as PositionHelper delegates ----

	public static Vector3 GetSizeFromVisiblePart(GameObject go)
	{
		DynamicTable table = go.GetComponent<DynamicTable>();
		Vector3 scale = go.transform.lossyScale;
		return new Vector3(table.visiblePartWidth * Mathf.Abs(scale.x), table.visiblePartHeight * Mathf.Abs(scale.y), 0f);
	}

	public static Vector3 GetCenterFromVisiblePart(GameObject go)
	{
		DynamicTable table = go.GetComponent<DynamicTable>();
		return go.transform.TransformPoint(0.5f * table.visiblePartWidth, -0.5f * table.visiblePartHeight, 0f);
	}

	public static void ResizeVisiblePart(GameObject go, Vector3 factor, params Axis[] axes)
	{
		DynamicTable table = go.GetComponent<DynamicTable>();
		foreach (Axis axis in axes)
		{
			if (axis == Axis.X)
			{
				table.VisiblePartWidth *= factor.x;
			}
			else if (axis == Axis.Y)
			{
				table.VisiblePartHeight *= factor.y;
			}
		}
	}

	/// <summary>Makes the touch box the visible part.</summary>
	public void FitTouchboxToVisiblePart()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		box.center = new Vector3(0.5f * visiblePartWidth, -0.5f * visiblePartHeight, box.center.z);
		box.size = new Vector3(visiblePartWidth, visiblePartHeight, box.size.z);
	}

	// ---- Building ----

	public void StartModify()
	{
		modifyDepth++;
	}

	public void EndModify()
	{
		modifyDepth--;
		Refresh();
	}

	/// <summary>Sets the number of columns and rows; cells kept keep their data, new ones are empty and 0 wide.</summary>
	public void SetDimension(int columnsCount, int rowsCount)
	{
		DynamicTableElementData[] newData = new DynamicTableElementData[columnsCount * rowsCount];
		DynamicTableElement[] newElements = new DynamicTableElement[columnsCount * rowsCount];
		for (int c = 0; c < ColumnsCount; c++)
		{
			for (int r = 0; r < RowsCount; r++)
			{
				if (c < columnsCount && r < rowsCount)
				{
					newData[c + r * columnsCount] = cellData[Index(c, r)];
					newElements[c + r * columnsCount] = cellElements[Index(c, r)];
				}
				else if (cellElements[Index(c, r)] != null)
				{
					ReleaseElement(c, r);
				}
			}
		}
		while (columns.Count < columnsCount)
		{
			columns.Add(new ColumnData());
		}
		columns.RemoveRange(columnsCount, columns.Count - columnsCount);
		while (rows.Count < rowsCount)
		{
			rows.Add(new RowData());
		}
		rows.RemoveRange(rowsCount, rows.Count - rowsCount);
		cellData = newData;
		cellElements = newElements;
		Refresh();
	}

	/// <summary>Sets the dimension and gives every column the width and every row the height, without padding.</summary>
	public void InitializeRegularGrid(int columnsCount, int rowsCount, float cellWidth, float cellHeight)
	{
		StartModify();
		SetDimension(columnsCount, rowsCount);
		foreach (ColumnData column in columns)
		{
			column.Width = cellWidth;
			column.LeftPadding = column.RightPadding = 0f;
		}
		foreach (RowData row in rows)
		{
			row.Height = cellHeight;
			row.TopPadding = row.BottomPadding = 0f;
		}
		EndModify();
	}

	/// <summary>Empties every cell; the columns and rows stay.</summary>
	public void Clear()
	{
		for (int c = 0; c < ColumnsCount; c++)
		{
			for (int r = 0; r < RowsCount; r++)
			{
				if (cellElements[Index(c, r)] != null)
				{
					ReleaseElement(c, r);
				}
			}
		}
		cellData = new DynamicTableElementData[cellData.Length];
		Refresh();
	}

	/// <summary>The column's data itself: changes to it are laid out at the next change of the table.</summary>
	public ColumnData GetColumnData(int column)
	{
		return columns[column];
	}

	public void SetColumnData(int column, ColumnData data)
	{
		columns[column] = data;
		Refresh();
	}

	public RowData GetRowData(int row)
	{
		return rows[row];
	}

	public void SetRowData(int row, RowData data)
	{
		rows[row] = data;
		Refresh();
	}

	public void SetCellData(int column, int row, DynamicTableElementData data)
	{
		if (cellElements[Index(column, row)] != null)
		{
			ReleaseElement(column, row);
		}
		cellData[Index(column, row)] = data;
		Refresh();
	}

	/// <summary>The cell's data, or null for an empty cell or one out of the table.</summary>
	public DynamicTableElementData GetCellData(int column, int row)
	{
		return InTable(column, row) ? cellData[Index(column, row)] : null;
	}

	/// <summary>The element that shows the cell now, or null.</summary>
	public DynamicTableElement GetCellElement(int column, int row)
	{
		return InTable(column, row) ? cellElements[Index(column, row)] : null;
	}

	public List<DynamicTableElement> GetCurrentlyCreatedElements()
	{
		List<DynamicTableElement> result = new List<DynamicTableElement>();
		foreach (DynamicTableElement element in cellElements)
		{
			if (element != null)
			{
				result.Add(element);
			}
		}
		return result;
	}

	/// <summary>The first cell, column by column, whose data matches.</summary>
	public void FindCellData(Predicate<DynamicTableElementData> match, out bool found, out int column, out int row)
	{
		for (column = 0; column < ColumnsCount; column++)
		{
			for (row = 0; row < RowsCount; row++)
			{
				if (match(cellData[Index(column, row)]))
				{
					found = true;
					return;
				}
			}
		}
		found = false;
		column = row = -1;
	}

	/// <summary>The cell's centre in the content: x to the right of the first column, y (negative) down from the first row.</summary>
	public Vector2 GetCellPosition(int column, int row)
	{
		float x = 0f;
		for (int c = 0; c < column; c++)
		{
			x += ColumnSpan(columns[c]);
		}
		float y = 0f;
		for (int r = 0; r < row; r++)
		{
			y += RowSpan(rows[r]);
		}
		return new Vector2(x + columns[column].LeftPadding + 0.5f * columns[column].Width, -(y + rows[row].TopPadding + 0.5f * rows[row].Height));
	}

	public Vector2 GetCellSize(int column, int row)
	{
		return new Vector2(columns[column].Width, rows[row].Height);
	}

	/// <summary>
	/// The cell whose centre is nearest the world point, column and row apart; isInside tells whether the
	/// point lies in that cell. An empty table gives -1, -1.
	/// </summary>
	public void GetNearestCell(Vector3 worldPosition, out int column, out int row, out bool isInside)
	{
		Vector3 point = Root.InverseTransformPoint(worldPosition);
		column = row = -1;
		float bestX = float.MaxValue, bestY = float.MaxValue;
		for (int c = 0; c < ColumnsCount; c++)
		{
			float distance = Mathf.Abs(GetCellPosition(c, 0).x - point.x);
			if (distance < bestX)
			{
				bestX = distance;
				column = c;
			}
		}
		for (int r = 0; r < RowsCount; r++)
		{
			float distance = Mathf.Abs(GetCellPosition(0, r).y - point.y);
			if (distance < bestY)
			{
				bestY = distance;
				row = r;
			}
		}
		isInside = column >= 0 && row >= 0 && bestX <= 0.5f * columns[column].Width && bestY <= 0.5f * rows[row].Height;
	}

	/// <summary>Runs DoInitialize again on every element shown.</summary>
	public void ReinitializeElements()
	{
		foreach (DynamicTableElement element in GetCurrentlyCreatedElements())
		{
			element.Reinitialize();
		}
	}

	// ---- Listeners ----

	public void AddListener(DynamicTableListener listener)
	{
		if (listeners.Contains(listener))
		{
			return;
		}
		listeners.Add(listener);
		listener.OnAttach(this);
	}

	/// <summary>The listeners, the scripts on this object attached first.</summary>
	private DynamicTableListener[] Listeners()
	{
		foreach (DynamicTableListener listener in GetComponents<DynamicTableListener>())
		{
			AddListener(listener);
		}
		return listeners.ToArray();
	}

	/// <summary>Keeps the scroll bar between min and max of the visible width (0..1), as far along as the content is scrolled, at y (of the visible height).</summary>
	public void SetScrollBarX(GameObject scroll, float minPositionX, float maxPositionX, float yPosition, float height)
	{
		scrollBarX = scroll;
		scrollBarMinX = minPositionX;
		scrollBarMaxX = maxPositionX;
		scrollBarY = yPosition;
		foreach (DynamicTableListener listener in Listeners())
		{
			listener.OnScrollBarXAttached(scroll, minPositionX, maxPositionX, yPosition, height);
		}
		UpdateScrollBar();
	}

	// ---- Moving ----

	/// <summary>Every later target goes through the constraint first.</summary>
	public void SetTargetPositionConstraint(TargetPositionConstraintDelegate constraint)
	{
		targetConstraint = constraint;
	}

	/// <summary>Moves the content to the position over TargetTime; a move already running is cancelled.</summary>
	public void TargetToPosition(Vector2 targetPosition, ActionDelegate onFinished = null, ActionDelegate onCancelled = null)
	{
		if (targeting)
		{
			CancelTarget();
		}
		targeting = true;
		targetStart = position;
		targetEnd = targetConstraint != null ? targetConstraint(this, targetPosition) : targetPosition;
		targetElapsed = 0f;
		onTargetFinished = onFinished;
		onTargetCancelled = onCancelled;
		foreach (DynamicTableListener listener in Listeners())
		{
			listener.OnTargetStarted(targetEnd, TargetTime, p => targetEnd = p);
		}
	}

	/// <summary>Stops the content where it is: the swipe or the move to a target ends.</summary>
	public void CancelSwipe()
	{
		swipeVelocity = Vector2.zero;
		if (targeting)
		{
			CancelTarget();
		}
	}

	/// <summary>Forgets the finger down: its moves and release no longer reach the table.</summary>
	public void CancelTouch()
	{
		touching = false;
	}

	/// <summary>Called with the events of the elements in the table; subclasses handle those they need.</summary>
	public virtual void OnMenuEvent(MenuElement element, MenuEvent evt)
	{
	}

	public override bool CheckEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press)
		{
			return !touching && IsInTouchBox(e.WorldPosition.x, e.WorldPosition.y);
		}
		return touching && e.Id == touchId && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		Vector3 touch = transform.InverseTransformPoint(e.WorldPosition);
		switch (e.Type)
		{
			case MenuEventType.Press:
				touching = true;
				touchId = e.Id;
				lastTouch = touch;
				swipeVelocity = Vector2.zero;
				if (targeting)
				{
					CancelTarget();
				}
				foreach (DynamicTableListener listener in Listeners())
				{
					listener.OnPressed(e.WorldPosition);
				}
				break;
			case MenuEventType.Move:
				Vector2 moved = Limit(position - (Vector2)(touch - lastTouch));
				lastTouch = touch;
				swipeVelocity = Time.deltaTime > 0f ? (moved - position) / Time.deltaTime : Vector2.zero;
				lastMoveTime = Time.time;
				if (moved != position)
				{
					SetPosition(moved, false);
				}
				break;
			case MenuEventType.Release:
				touching = false;
				// A finger that stood still before it went up throws nothing.
				Vector2 velocity = Time.time - lastMoveTime <= 0.1f ? swipeVelocity : Vector2.zero;
				Vector2 rest = Limit(position + velocity * SwipeTime);
				if (rest != position || targetConstraint != null)
				{
					TargetToPosition(rest);
				}
				foreach (DynamicTableListener listener in Listeners())
				{
					listener.OnReleased(e.WorldPosition);
				}
				break;
		}
	}

	void Update()
	{
		if (!targeting)
		{
			return;
		}
		targetElapsed += Time.deltaTime;
		float t = TargetTime > 0f ? Mathf.Clamp01(targetElapsed / TargetTime) : 1f;
		SetPosition(Vector2.Lerp(targetStart, targetEnd, 1f - (1f - t) * (1f - t)), false);
		if (t >= 1f)
		{
			targeting = false;
			if (onTargetFinished != null)
			{
				onTargetFinished();
			}
			foreach (DynamicTableListener listener in Listeners())
			{
				listener.OnTargetFinished();
			}
		}
	}

	void OnDestroy()
	{
		foreach (DynamicTableListener listener in listeners.ToArray())
		{
			listener.OnDetach(this);
		}
	}

	// ---- Inner workings ----

	private int Index(int column, int row)
	{
		return column + row * ColumnsCount;
	}

	private bool InTable(int column, int row)
	{
		return column >= 0 && row >= 0 && column < ColumnsCount && row < RowsCount;
	}

	private static float ColumnSpan(ColumnData column)
	{
		return column.LeftPadding + column.Width + column.RightPadding;
	}

	private static float RowSpan(RowData row)
	{
		return row.TopPadding + row.Height + row.BottomPadding;
	}

	private float ContentWidth()
	{
		float width = 0f;
		foreach (ColumnData column in columns)
		{
			width += ColumnSpan(column);
		}
		return width;
	}

	private float ContentHeight()
	{
		float height = 0f;
		foreach (RowData row in rows)
		{
			height += RowSpan(row);
		}
		return height;
	}

	/// <summary>The position kept within the limits on the axes the finger may move along; on the others it stays.</summary>
	private Vector2 Limit(Vector2 wanted)
	{
		Vector2 min = MinPosition, max = MaxPosition;
		bool moveX = AllowMoveX && (AllowScrollWhenEverythingIsVisible || ContentWidth() > visiblePartWidth);
		bool moveY = AllowMoveY && (AllowScrollWhenEverythingIsVisible || ContentHeight() > visiblePartHeight);
		return new Vector2(moveX ? Clamp(wanted.x, min.x, max.x) : position.x, moveY ? Clamp(wanted.y, min.y, max.y) : position.y);
	}

	private static float Clamp(float value, float min, float max)
	{
		return value < min ? min : value > max ? max : value;
	}

	private void SetPosition(Vector2 value, bool afterModify)
	{
		Vector2 old = position;
		position = value;
		Root.localPosition = new Vector3(-value.x, -value.y, Root.localPosition.z);
		if (modifyDepth > 0)
		{
			return;
		}
		ManageElements();
		UpdateScrollBar();
		foreach (DynamicTableListener listener in Listeners())
		{
			listener.OnPositionChanged(afterModify, old);
		}
	}

	/// <summary>After a change: keeps the position in the limits, lays the elements out again and manages them.</summary>
	private void Refresh()
	{
		if (modifyDepth > 0)
		{
			return;
		}
		for (int c = 0; c < ColumnsCount; c++)
		{
			for (int r = 0; r < RowsCount; r++)
			{
				if (cellElements[Index(c, r)] != null)
				{
					PlaceElement(c, r);
				}
			}
		}
		SetPosition(Limit(position), true);
	}

	/// <summary>Creates the elements of the cells in view that hold data, and releases those of the others.</summary>
	private void ManageElements()
	{
		float left = position.x, right = position.x + visiblePartWidth;
		float top = position.y, bottom = position.y - visiblePartHeight;
		float x = 0f;
		for (int c = 0; c < ColumnsCount; c++)
		{
			float x0 = x;
			x += ColumnSpan(columns[c]);
			float y = 0f;
			for (int r = 0; r < RowsCount; r++)
			{
				float y0 = y;
				y -= RowSpan(rows[r]);
				bool wanted = cellData[Index(c, r)] != null && (DisableManageElements || (Overlap(x0, x, left, right) && Overlap(y, y0, bottom, top)));
				DynamicTableElement element = cellElements[Index(c, r)];
				if (element != null && !wanted)
				{
					ReleaseElement(c, r);
				}
				else if (element == null && wanted)
				{
					CreateElement(c, r);
				}
			}
		}
		foreach (DynamicTableListener listener in Listeners())
		{
			listener.OnElementsManaged();
		}
	}

	/// <summary>Whether the span a0..a1 lies partly in b0..b1; a span of no length counts at its ends too.</summary>
	private static bool Overlap(float a0, float a1, float b0, float b1)
	{
		return a0 == a1 ? a0 >= b0 && a0 <= b1 : a0 < b1 && a1 > b0;
	}

	private void CreateElement(int column, int row)
	{
		DynamicTableElementData data = cellData[Index(column, row)];
		foreach (DynamicTableListener listener in Listeners())
		{
			listener.BeforeElementCreated(column, row, data);
		}
		DynamicTableElement element = data.Pool.Pop();
		cellElements[Index(column, row)] = element;
		element.SetCell(this, column, row);
		element.transform.parent = Root;
		PlaceElement(column, row);
		element.Initialize(data);
		foreach (DynamicTableListener listener in Listeners())
		{
			listener.AfterElementCreated(column, row, data, element);
		}
	}

	private void ReleaseElement(int column, int row)
	{
		DynamicTableElementData data = cellData[Index(column, row)];
		DynamicTableElement element = cellElements[Index(column, row)];
		foreach (DynamicTableListener listener in Listeners())
		{
			listener.BeforeElementReleased(column, row, data, element);
		}
		cellElements[Index(column, row)] = null;
		element.Clear();
		data.Pool.Push(element);
		foreach (DynamicTableListener listener in Listeners())
		{
			listener.AfterElementReleased(column, row, data);
		}
	}

	private void PlaceElement(int column, int row)
	{
		Vector2 center = GetCellPosition(column, row);
		Vector3 pivot = cellData[Index(column, row)].CellPivot - new Vector3(0.5f, 0.5f, 0f);
		Vector2 size = GetCellSize(column, row);
		cellElements[Index(column, row)].transform.localPosition = new Vector3(center.x + pivot.x * size.x, center.y + pivot.y * size.y, cellData[Index(column, row)].PositionZ);
	}

	private void CancelTarget()
	{
		targeting = false;
		if (onTargetCancelled != null)
		{
			onTargetCancelled();
		}
		foreach (DynamicTableListener listener in Listeners())
		{
			listener.OnTargetCancelled();
		}
	}

	private void UpdateScrollBar()
	{
		if (scrollBarX == null)
		{
			return;
		}
		Vector2 min = MinPosition, max = MaxPosition;
		float along = max.x > min.x ? Mathf.Clamp01((position.x - min.x) / (max.x - min.x)) : 0f;
		Vector3 place = transform.TransformPoint(Mathf.Lerp(scrollBarMinX, scrollBarMaxX, along) * visiblePartWidth, scrollBarY * visiblePartHeight, 0f);
		scrollBarX.transform.position = new Vector3(place.x, place.y, scrollBarX.transform.position.z);
	}
}
