using UnityEngine;

/// <summary>
/// The data of one cell of a dynamic table: the table takes the cell's element from Pool when the cell
/// comes into view and gives it back when it leaves.
/// </summary>
public class DynamicTableElementData
{
	public AbstractPool<DynamicTableElement> Pool;

	/// <summary>The element's local z in the table, in front of the table when negative.</summary>
	public float PositionZ;

	/// <summary>Where in its cell the element's origin sits, from the cell's bottom-left (0, 0) to its top-right (1, 1).</summary>
	public Vector3 CellPivot = new Vector3(0.5f, 0.5f, 0f);
}
