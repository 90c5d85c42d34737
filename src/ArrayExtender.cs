/// <summary>Helpers on arrays.</summary>
public static class ArrayExtender
{
	/// <summary>Sets every element of the array to value.</summary>
	public static void Fill<T>(T[] array, T value)
	{
		for (int i = 0; i < array.Length; i++)
			array[i] = value;
	}
}
