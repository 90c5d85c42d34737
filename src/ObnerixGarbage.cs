using System;

/// <summary>
/// Loose state shared across the game.
/// </summary>
public static class ObnerixGarbage
{
	/// <summary>While set, TipsManager leaves the tip being shown on screen.</summary>
	public static bool isLoadingShowingLongestTips;

	/// <summary>Identifies this run of the game in the logs that are sent out.</summary>
	public static string session = Guid.NewGuid().ToString();
}
