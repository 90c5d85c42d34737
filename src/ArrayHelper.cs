/// <summary>
/// Arrays converted item by item, and written out for logs.
/// </summary>
public static class ArrayHelper
{
	public static TOutput[] ConvertArray<TInput, TOutput>(TInput[] array, ConvertDelegate<TInput, TOutput> convert)
	{
		TOutput[] result = new TOutput[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			result[i] = convert(array[i]);
		}
		return result;
	}

	/// <summary>{3, -1, 7} gives "[3, -1, 7]".</summary>
	public static string ToStringDebug<T>(T[] array)
	{
		return "[" + string.Join(", ", array) + "]";
	}
}
