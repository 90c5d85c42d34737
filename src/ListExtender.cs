using System.Collections.Generic;

/// <summary>Helpers on lists.</summary>
public static class ListExtender
{
	/// <summary>Makes room for count elements without adding any.</summary>
	public static void Reserve<T>(this List<T> list, int count)
	{
		if (list.Capacity < count)
			list.Capacity = count;
	}
}
