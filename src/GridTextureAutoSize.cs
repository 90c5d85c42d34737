using UnityEngine;

/// <summary>
/// Fits a GridTexture around its content (a text, say): the middle cell takes the content's size and the
/// border cells keep theirs, and the content is centred on the grid.
/// </summary>
[RequireComponent(typeof(GridTexture))]
public class GridTextureAutoSize : MonoBehaviour
{
	public GameObject Content;

	public void Refit()
	{
		GridTexture grid = GetComponent<GridTexture>();
		Vector3 size = PositionHelper.GetCompoundSize(Content);
		Vector3 scale = transform.lossyScale;
		grid.ColumnWidths[1] = size.x / scale.x;
		grid.RowHeights[1] = size.y / scale.y;
		grid.Recreate();
		PositionHelper.AdjustCompound(Content, PositionHelper.Center, gameObject, PositionHelper.Center, Axis.X, Axis.Y);
	}
}
