/// <summary>
/// The data of one cell of a dynamic table: the table takes the cell's element from Pool when the cell
/// comes into view and gives it back when it leaves.
/// </summary>
public class DynamicTableElementData
{
	public AbstractPool<DynamicTableElement> Pool;

	/// <summary>The element's local z in the table, in front of the table when negative.</summary>
	public float PositionZ;
}
