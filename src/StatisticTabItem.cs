using UnityEngine;

/// <summary>
/// A cell of a statistics tab's table: a background with a title at its top, and what SetElement shows of the
/// cell's data each time the table hands the cell its data.
/// </summary>
public abstract class StatisticTabItem : DynamicTableElement
{
	public GameObject backGround;
	public TextMeshWrapper mainNameText;

	protected override void DoInitialize(DynamicTableElementData data)
	{
		SetElement(data);
	}

	protected abstract void SetElement(DynamicTableElementData data);

	protected void SetUpTitle(string title)
	{
		mainNameText.Text = title;
		PositionHelper.AdjustElement(mainNameText.gameObject, PositionHelper.Top, backGround, PositionHelper.Top, Axis.X, Axis.Y);
	}
}
