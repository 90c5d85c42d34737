using System.Collections.Generic;

/// <summary>The data of a statistics tab's cell: its title's text id (Sheet.Interface) and the statistics it shows.</summary>
public class StatisticTabItemData : DynamicTableElementData
{
	public int mainItemNameId;
	public List<StatisticIndex> representedValues = new List<StatisticIndex>();
}
