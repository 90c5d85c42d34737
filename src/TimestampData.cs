/*
 * Holds named timestamp lists. TimestampDefinition pairs an id with a database and a cap on how
 * many timestamps are kept. TimestampData stores the timestamps and a count, and converts them to
 * one encoded string and back.
 */
using System;
using System.Collections.Generic;

public class TimestampDefinition
{
	public string ID;
	public TimestampDatabase Database;
	public int MaxTimestampCount;

	public TimestampDefinition(string id, TimestampDatabase database, int timestampCount = 1)
	{
		ID = id;
		Database = database;
		MaxTimestampCount = timestampCount;
	}
}

public class TimestampData
{
	public string ID;
	public int Count;
	public List<DateTime> Timestamps = new List<DateTime>();

	public TimestampData (string id)
	{
		ID = id;
	}

	public string Serialized()
	{
		return Serialize(this);
	}

	/// <summary>
	/// The layout is [ID, Count, timestamps...], so two slots always precede the timestamps.
	/// </summary>
	public static string Serialize(TimestampData data)
	{
		string[] serializedData = new string[data.Timestamps.Count+2];
		serializedData[0] = data.ID;
		serializedData[1] = data.Count.ToString();

		for (int i=0; i<data.Timestamps.Count; i++)
		{
			serializedData[2+i] = StringEncoder.EncodeDateTime(data.Timestamps[i]);
		}

		return StringEncoder.EncodeStringArray(serializedData);
	}

	/// <summary>
	/// Expects at least an ID and a numeric Count; int.Parse throws otherwise.
	/// </summary>
	public static TimestampData Deserialize(string serialized)
	{
		string[] unserializedData = StringEncoder.DecodeStringArray(serialized);
		TimestampData returnData = new TimestampData(unserializedData[0]);

		returnData.Count = int.Parse(unserializedData[1]);

		for (int i=2; i<unserializedData.Length; i++)
		{
			returnData.Timestamps.Add (StringEncoder.DecodeDateTime(unserializedData[i]));
		}

		return returnData;
	}

	public TimestampData Clone()
	{
		// The list is copied, so changing the clone's timestamps leaves the original untouched.
		TimestampData clonedData = new TimestampData(ID) {Timestamps = new List<DateTime>(Timestamps), Count = Count};
		return clonedData;
	}
}
