using System.Collections.Generic;

public static class PoolHelper
{
	/// <summary>
	/// Brings the list to count objects: takes the missing ones from the pool, or gives the ones past count
	/// back to it, last first.
	/// </summary>
	public static void ResizeListWithPool<T>(ref List<T> list, AbstractPool<T> pool, int count)
	{
		while (list.Count < count)
		{
			list.Add(pool.Pop());
		}
		while (list.Count > count)
		{
			pool.Push(list[list.Count - 1]);
			list.RemoveAt(list.Count - 1);
		}
	}
}
