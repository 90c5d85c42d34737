using System.Collections.Generic;

/// <summary>
/// Reads and writes on dictionaries that do not throw on a missing key.
/// </summary>
public static class DictionaryExtender
{
	/// <summary>The value under key, or defaultValue when the key is absent.</summary>
	public static TValue SafeGet<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default(TValue))
	{
		TValue value;
		if (dict.TryGetValue(key, out value))
		{
			return value;
		}
		return defaultValue;
	}

	/// <summary>Adds the key, or replaces the value it already has.</summary>
	public static void SetValue<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
	{
		dict[key] = value;
	}
}
