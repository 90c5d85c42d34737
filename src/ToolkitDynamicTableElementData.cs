/// <summary>
/// The name some callers give tk2dDynamicTableElementData (tk2d is the 2D Toolkit): the same cell data of a
/// tk2dDynamicTableElement.
/// </summary>
public class ToolkitDynamicTableElementData : tk2dDynamicTableElementData
{
}
