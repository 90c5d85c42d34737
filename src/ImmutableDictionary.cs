using System.Collections.Generic;

/// <summary>
/// A read-only view of a dictionary: it reads the dictionary it was given, so later changes
/// made to that dictionary by its owner show through.
/// </summary>
public class ImmutableDictionary<TKey, TValue>
{
	private readonly Dictionary<TKey, TValue> dictionary;

	public ImmutableDictionary(Dictionary<TKey, TValue> dictionary)
	{
		this.dictionary = dictionary;
	}

	/// <summary>Throws KeyNotFoundException for a missing key, as Dictionary does.</summary>
	public TValue this[TKey key]
	{
		get { return dictionary[key]; }
	}
}
