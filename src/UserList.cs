using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list of players, one row (UserElement) above the other, with lines between them: the visible part
/// runs from the list's top left corner down, depth masks above and below it hide the rows scrolled out, a line
/// closes it at the bottom, and a scroll bar stands at its side. The header labels name the columns.
/// </summary>
public class UserList : DynamicTable
{
	/// <summary>A pool of the rows of a list, each named after the pool and its number.</summary>
	public class UserElementPool : PrefabComponentPool<DynamicTableElement>
	{
		private readonly string name;
		private int created;

		public UserElementPool(GameObject prefab, Transform root, string name, UserList list) : base(prefab, root)
		{
			this.name = name;
		}

		protected override DynamicTableElement CreateElement()
		{
			DynamicTableElement element = base.CreateElement();
			element.name = name + created++;
			return element;
		}
	}

	/// <summary>A pool of copies sized along x to a share of the list's visible width (the lines between rows).</summary>
	public class TableSizedPrefabPool : PrefabComponentPool<DynamicTableElement>
	{
		private readonly UserList list;
		private readonly float widthShare;

		public TableSizedPrefabPool(GameObject prefab, Transform root, UserList list, float widthShare) : base(prefab, root)
		{
			this.list = list;
			this.widthShare = widthShare;
		}

		protected override DynamicTableElement CreateElement()
		{
			DynamicTableElement element = base.CreateElement();
			PositionHelper.AdjustWidth(element.gameObject, widthShare * list.VisiblePartWidth);
			return element;
		}
	}

	public GameObject TopDepthMask;
	public GameObject BottomDepthMask;
	public GameObject BottomLine;
	public GameObject ScrollBar;
	public Transform CreatedObjectRoot;
	public TextMesh[] TableHeaders;

	public void Awake()
	{
		AllowMoveX = false;
	}

	/// <summary>The height of the pool's element.</summary>
	protected float GetHeightForPooledElement(AbstractPool<DynamicTableElement> pool)
	{
		DynamicTableElement element = pool.Pop();
		float height = PositionHelper.GetSize(element.gameObject).y;
		pool.Push(element);
		return height;
	}

	/// <summary>Fills the list with one row a data, each as high as its height, between the paddings.</summary>
	protected void PopulateTableWithElements(List<DynamicTableElementData> elements, List<float> heights, float topPadding, float bottomPadding)
	{
		Clear();
		StartModify();
		InitializeRegularGrid(1, elements.Count, VisiblePartWidth, 0f);
		for (int i = 0; i < elements.Count; i++)
		{
			RowData row = GetRowData(i);
			row.Height = heights[i];
			row.TopPadding = i == 0 ? topPadding : 0f;
			row.BottomPadding = i == elements.Count - 1 ? bottomPadding : 0f;
			SetRowData(i, row);
			SetCellData(0, i, elements[i]);
		}
		EndModify();
	}

	/// <summary>Stretches the bottom line over the visible width at the visible part's bottom.</summary>
	protected void ResizeAndEmplaceBottomLine()
	{
		PositionHelper.AdjustWidth(BottomLine, VisiblePartWidth);
		BottomLine.transform.localPosition = new Vector3(0.5f * VisiblePartWidth, -VisiblePartHeight, BottomLine.transform.localPosition.z);
	}

	/// <summary>Puts masks of that height just above and just below the visible part, as wide as it.</summary>
	protected void ResizeAndEmplaceDepthMasks(float height)
	{
		foreach (GameObject mask in new[] { TopDepthMask, BottomDepthMask })
		{
			mask.transform.localScale = new Vector3(VisiblePartWidth, height, 1f);
		}
		TopDepthMask.transform.localPosition = new Vector3(0.5f * VisiblePartWidth, 0.5f * height, TopDepthMask.transform.localPosition.z);
		BottomDepthMask.transform.localPosition = new Vector3(0.5f * VisiblePartWidth, -VisiblePartHeight - 0.5f * height, BottomDepthMask.transform.localPosition.z);
	}

	/// <summary>Puts the scroll bar at x (a share of the visible width), width wide, between min and max of the visible height from the top.</summary>
	protected void SetScrollBarY(GameObject scroll, float minPositionY, float maxPositionY, float xPosition, float width)
	{
		scroll.transform.localPosition = new Vector3(xPosition * VisiblePartWidth, -minPositionY * VisiblePartHeight, scroll.transform.localPosition.z);
		PositionHelper.AdjustWidth(scroll, width);
		PositionHelper.AdjustHeight(scroll, (maxPositionY - minPositionY) * VisiblePartHeight);
	}
}
