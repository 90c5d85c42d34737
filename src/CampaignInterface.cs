using System;
using System.Collections.Generic;

/// <summary>
/// The campaign's chapters by their number (from 1), as the configuration's "chapters" part gives them:
/// each one a "chapterId" and its "missions" ids.
/// </summary>
public static class CampaignInterface
{
	private static readonly Dictionary<int, ChapterData> chapters = new Dictionary<int, ChapterData>();

	public static void Load(List<object> chaptersData)
	{
		chapters.Clear();
		foreach (Dictionary<string, object> chapterData in chaptersData)
		{
			ChapterData chapter = new ChapterData();
			foreach (object mission in (List<object>)chapterData["missions"])
			{
				chapter.Missions.Add(Convert.ToInt32(mission));
			}
			chapters[Convert.ToInt32(chapterData["chapterId"])] = chapter;
		}
	}

	public static Dictionary<int, ChapterData> GetAllChapters()
	{
		return chapters;
	}
}
