using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes arrays, dates and vectors as strings and reads them back, for the messages of a match, the stored profile
/// and saved settings. A string array is its items one after another, each as "&lt;length&gt;:&lt;text&gt;", so an
/// item may hold any character, another encoded array too: {"ab", "", "x:y"} gives "2:ab0:3:x:y", and an empty array
/// gives "". An int array is its numbers joined by commas, a date the whole milliseconds since 1970-01-01 00:00, and
/// a vector its components joined by commas. Numbers are written in the invariant culture.
/// </summary>
public static class StringEncoder
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0);

	public static string EncodeStringArray(string[] array)
	{
		StringBuilder encoded = new StringBuilder();
		foreach (string item in array)
		{
			encoded.Append(item.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(item);
		}
		return encoded.ToString();
	}

	public static string[] DecodeStringArray(string encoded)
	{
		List<string> items = new List<string>();
		int position = 0;
		while (position < encoded.Length)
		{
			int colon = encoded.IndexOf(':', position);
			int length = int.Parse(encoded.Substring(position, colon - position), CultureInfo.InvariantCulture);
			items.Add(encoded.Substring(colon + 1, length));
			position = colon + 1 + length;
		}
		return items.ToArray();
	}

	public static string EncodeIntArray(int[] array)
	{
		return string.Join(",", ArrayHelper.ConvertArray<int, string>(array, value => value.ToString(CultureInfo.InvariantCulture)));
	}

	/// <summary>"" gives an empty array.</summary>
	public static int[] DecodeIntArray(string encoded)
	{
		if (encoded.Length == 0)
		{
			return new int[0];
		}
		return ArrayHelper.ConvertArray<string, int>(encoded.Split(','), item => int.Parse(item, CultureInfo.InvariantCulture));
	}

	/// <summary>Parts of a millisecond are dropped; the date's kind is not kept.</summary>
	public static string EncodeDateTime(DateTime date)
	{
		return ((date.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond).ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>"-1", the mark of no date, gives the last millisecond of 1969.</summary>
	public static DateTime DecodeDateTime(string encoded)
	{
		return Epoch.AddMilliseconds(long.Parse(encoded, CultureInfo.InvariantCulture));
	}

	public static string EncodeVector2(Vector2 vector)
	{
		return Encode(vector.x) + "," + Encode(vector.y);
	}

	public static Vector2 DecodeVector2(string encoded)
	{
		string[] parts = encoded.Split(',');
		return new Vector2(Decode(parts[0]), Decode(parts[1]));
	}

	public static string EncodeVector3(Vector3 vector)
	{
		return Encode(vector.x) + "," + Encode(vector.y) + "," + Encode(vector.z);
	}

	public static Vector3 DecodeVector3(string encoded)
	{
		string[] parts = encoded.Split(',');
		return new Vector3(Decode(parts[0]), Decode(parts[1]), Decode(parts[2]));
	}

	/// <summary>The shortest text that reads back as the same float.</summary>
	private static string Encode(float value)
	{
		return value.ToString("R", CultureInfo.InvariantCulture);
	}

	private static float Decode(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
