using System.Collections.Generic;

/// <summary>
/// A chapter of the campaign, as the configuration's "chapters" part gives it.
/// </summary>
public class ChapterData
{
	/// <summary>The ids of the chapter's missions (MissionsInterface), in the order they are played.</summary>
	public List<int> Missions = new List<int>();
}
