using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A user's timestamp lists (TimestampData), one a definition. Those kept in PlayerPrefs belong to this device's
/// player, so only the main user reads them; those of the PlayerInfo database have no key in the profile yet and
/// start empty.
/// </summary>
public class TimestampHelper
{
	private const string PREFS_KEY = "timestamp_";

	public readonly List<TimestampDefinition> Definitions = new List<TimestampDefinition>();
	public readonly Dictionary<string, TimestampData> Timestamps = new Dictionary<string, TimestampData>();

	/// <summary>The clock of the timestamps: the server's time once synchronized.</summary>
	public readonly SmartfoxScheduler Scheduler;

	public TimestampHelper(SmartfoxScheduler scheduler)
	{
		Scheduler = scheduler;
	}

	/// <summary>Reads the timestamps of each definition for user, replacing the ones read before.</summary>
	public void Load(User user, bool isMainUser)
	{
		Timestamps.Clear();
		foreach (TimestampDefinition definition in Definitions)
		{
			string serialized = isMainUser && definition.Database == TimestampDatabase.PlayerPrefs ? PlayerPrefs.GetString(PREFS_KEY + definition.ID, string.Empty) : string.Empty;
			Timestamps[definition.ID] = serialized.Length > 0 ? TimestampData.Deserialize(serialized) : new TimestampData(definition.ID);
		}
	}
}
