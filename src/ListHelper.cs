using System.Collections.Generic;
using System.Text;

public static class ListHelper
{
	/// <summary>The items in order, for a log line: "[5, 3, 5]".</summary>
	public static string ToStringDebug<T>(this List<T> list)
	{
		StringBuilder builder = new StringBuilder("[");
		for (int i = 0; i < list.Count; i++)
		{
			if (i > 0)
			{
				builder.Append(", ");
			}
			builder.Append(list[i] == null ? "null" : list[i].ToString());
		}
		builder.Append("]");
		return builder.ToString();
	}

	/// <summary>The last item; the list must not be empty.</summary>
	public static T GetLastElement<T>(this List<T> list)
	{
		return list[list.Count - 1];
	}
}
