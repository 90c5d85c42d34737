using UnityEngine;

/// <summary>
/// Makes a one-row table look like a carousel: each element is shrunk, drawn in towards the middle, pushed
/// back and faded the farther its cell is from the content point at the table's corner (Position), by a
/// factor per unit of that distance: a size and alpha factor f give f to the power of the distance (1
/// changes nothing), the shifts grow linearly. When the finger goes up, OnSwipe runs: by default it brings
/// the nearest cell to that point.
/// </summary>
public class DynamicTableHorizontalCarouselAlikeBehaviour : DynamicTableListenerMonoAdapter
{
	public float SizeFactorPerUnit = 1f;
	public float XShiftFactorPerUnit;
	public float ZShiftFactorPerUnit;
	public float AlphaFactorPerUnit = 1f;

	public ActionDelegate OnSwipe;

	private DynamicTable table;

	void Awake()
	{
		OnSwipe = TargetToNearestCell;
	}

	public override void OnAttach(DynamicTable table)
	{
		this.table = table;
	}

	public override void AfterElementCreated(int columnIndex, int rowIndex, DynamicTableElementData elementData, DynamicTableElement element)
	{
		Arrange(element);
	}

	public override void OnPositionChanged(bool changeAfterModifyTable, Vector2 oldPosition)
	{
		foreach (DynamicTableElement element in table.GetCurrentlyCreatedElements())
		{
			Arrange(element);
		}
	}

	public override void OnReleased(Vector3 position)
	{
		OnSwipe();
	}

	private void Arrange(DynamicTableElement element)
	{
		Vector2 cell = table.GetCellPosition(element.ColumnIndex, element.RowIndex);
		float offset = cell.x - table.Position.x;
		float distance = Mathf.Abs(offset);
		element.transform.localPosition = new Vector3(cell.x + XShiftFactorPerUnit * offset, cell.y, element.Data.PositionZ + ZShiftFactorPerUnit * distance);
		DynamicTableHorizontalCarouselAlikeElement carouselElement = element as DynamicTableHorizontalCarouselAlikeElement;
		Transform resized = carouselElement != null && carouselElement.ResizableObject != null ? carouselElement.ResizableObject : element.transform;
		resized.localScale = Vector3.one * Mathf.Pow(SizeFactorPerUnit, distance);
		if (AlphaFactorPerUnit != 1f)
		{
			GameObjectHelper.SetVisibilityRecursively(element.gameObject, Mathf.Pow(AlphaFactorPerUnit, distance));
		}
	}

	private void TargetToNearestCell()
	{
		int column, row;
		bool isInside;
		table.GetNearestCell(table.Root.TransformPoint(table.Position.x, 0f, 0f), out column, out row, out isInside);
		if (column >= 0)
		{
			table.TargetToPosition(new Vector2(table.GetCellPosition(column, row).x, table.Position.y));
		}
	}
}
