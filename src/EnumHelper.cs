using System;

public static class EnumHelper
{
	/// <summary>
	/// The value before the given one in the enum's order; the first value gives the last one.
	/// </summary>
	public static T GetPreviousValue<T>(T value) where T : struct, Enum
	{
		T[] values = (T[])Enum.GetValues(typeof(T));
		int index = Array.IndexOf(values, value);
		return values[(index - 1 + values.Length) % values.Length];
	}
}
