using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's campaign progress (User.CampaignProgress), keyed "chapter.mission" with the chapter from 1 and the
/// mission from 0: 0 for a mission that is open but not won yet, more once it is won; a mission with no key is not
/// open yet, and its progress reads -1.
/// </summary>
public static class CampaignHelper
{
	public static int GetProgress(int chapter, int mission)
	{
		return UserInterface.CurrentUser.CampaignProgress.SafeGet(chapter + "." + mission, -1);
	}

	/// <summary>Sets a mission's progress; with synchronize, the profile is then stored on the server.</summary>
	public static void UpdateProgress(int chapter, int mission, int progress, bool synchronize)
	{
		UserInterface.CurrentUser.CampaignProgress[chapter + "." + mission] = progress;
		if (synchronize)
		{
			PlayerInfoSynchronizer.Synchronize((ActionDelegate)null);
		}
	}

	/// <summary>
	/// The first mission, in chapter and mission order, that the player has not won yet; the last mission once all
	/// are won, and chapter 1, mission 0 when the configuration has no chapters.
	/// </summary>
	public static void NextAvaliableMission(out int chapter, out int mission)
	{
		chapter = 1;
		mission = 0;
		foreach (KeyValuePair<int, ChapterData> entry in CampaignInterface.GetAllChapters().OrderBy(entry => entry.Key))
		{
			for (int i = 0; i < entry.Value.Missions.Count; i++)
			{
				chapter = entry.Key;
				mission = i;
				if (GetProgress(chapter, mission) <= 0)
				{
					return;
				}
			}
		}
	}

	/// <summary>How many chapters the player has won every mission of.</summary>
	public static int GetNumberOfCompletedChapters()
	{
		return CampaignInterface.GetAllChapters().Count(entry => Enumerable.Range(0, entry.Value.Missions.Count).All(i => GetProgress(entry.Key, i) > 0));
	}
}
