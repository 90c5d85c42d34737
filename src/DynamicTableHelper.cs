using System.Collections.Generic;
using UnityEngine;

public static class DynamicTableHelper
{
	/// <summary>
	/// The size of the element that would show the data, measured out of any table: an element is taken
	/// from the data's pool, initialized, measured and given back.
	/// </summary>
	public static Vector3 CheckSize(DynamicTableElementData data, PositionHelper.GetSizeDelegate size)
	{
		DynamicTableElement element = data.Pool.Pop();
		element.Initialize(data);
		Vector3 result = size(element.gameObject);
		element.Clear();
		data.Pool.Push(element);
		return result;
	}

	/// <summary>Puts data[i] in the column's row i.</summary>
	public static void SetCellDataInColumn(DynamicTable table, int column, List<DynamicTableElementData> data)
	{
		for (int i = 0; i < data.Count; i++)
		{
			table.SetCellData(column, i, data[i]);
		}
	}
}
