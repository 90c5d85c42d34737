using UnityEngine;

/// <summary>
/// The object that shows one cell of a DynamicTable. The table takes it from the data's pool, places it at
/// the cell's centre and calls Initialize with the data; DoCreate runs once, before the first DoInitialize.
/// When the cell leaves the view, DoClear runs and the element goes back to the pool.
/// </summary>
public class DynamicTableElement : MonoBehaviour
{
	private bool created;

	/// <summary>The table that shows this element, or null out of a table.</summary>
	public DynamicTable Table { get; private set; }

	public int ColumnIndex { get; private set; }

	public int RowIndex { get; private set; }

	public DynamicTableElementData Data { get; private set; }

	/// <summary>Shows the data: Data is set before DoInitialize runs.</summary>
	public void Initialize(DynamicTableElementData data)
	{
		if (!created)
		{
			created = true;
			DoCreate();
		}
		Data = data;
		DoInitialize(data);
	}

	/// <summary>Shows the same data again, after it changed.</summary>
	public void Reinitialize()
	{
		Initialize(Data);
	}

	internal void SetCell(DynamicTable table, int columnIndex, int rowIndex)
	{
		Table = table;
		ColumnIndex = columnIndex;
		RowIndex = rowIndex;
	}

	internal void Clear()
	{
		DoClear();
		Data = null;
		Table = null;
	}

	protected virtual void DoCreate()
	{
	}

	protected virtual void DoInitialize(DynamicTableElementData data)
	{
	}

	protected virtual void DoClear()
	{
	}
}
