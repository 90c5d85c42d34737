/// <summary>
/// The data of one cell of a dynamic table.
/// </summary>
public class DynamicTableElementData
{
}
