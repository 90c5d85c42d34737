/*
 * Reads remote resources whose ids are "book." followed by a chapter number and writes their
 * attributes into that chapter's missions. process walks every user resource, parses the chapter
 * number and hands the resource of each chapter found in CampaignInterface.GetAllChapters to
 * _processChapterMissions. That method sorts each attribute key into a player HP override, an
 * opponent HP override or a reward slot override. It writes the parsed values straight onto the
 * mission objects returned by MissionsInterface.GetMissionById. A key or value that fails to parse
 * is logged or skipped without stopping the others.
 */
using UnityEngine;
using Swrve.ResourceManager;

public class MissionRewardResource
{
	private const string MISSION_REWARD_RESOURCE_PREFIX = "book.";
	/// <summary>
	/// Matches keys like mission_3_reward_2 anywhere in the key: group 1 is the 1-based mission
	/// number, group 2 the 1-based reward slot, a single digit.
	/// </summary>
	private const string MISSION_REWARD_RESOURCE_MISSION_REGEX = @"mission_(\d+)_reward_(\d)";
	/// <summary>
	/// Number of capture groups; Groups.Count also counts the whole match, hence the + 1 where this
	/// is used.
	/// </summary>
	private const int MISSION_REWARD_RESOURCE_MISSION_REGEX_MATCHES = 2;
	
	private const string MISSION_RESOURCE_PLAYER_HP_PREFIX = "player_hp_mission_";
	private const string MISSION_RESOURCE_OPPONENT_HP_PREFIX = "opponent_hp_mission_";
	
	private const bool DEBUG_FLAG = false;
	
	/// <summary>
	/// Does nothing when the resource manager or its user resources are not yet available.
	/// </summary>
	public static void process()
	{
		//process chapters
		if (SwrveComponent.Instance.SDK.ResourceManager != null && SwrveComponent.Instance.SDK.ResourceManager.UserResources != null)
		{
			//check user resources content
			foreach(string resID in SwrveComponent.Instance.SDK.ResourceManager.UserResources.Keys)
			{
				//check if resource id for our indentifications
				if (resID.StartsWith(MISSION_REWARD_RESOURCE_PREFIX))
				{
					// For "book.4" this leaves "4", so chapter 4 is looked up; a non-numeric
					// suffix is logged and that resource is skipped.
					string chapterID_string = resID.Substring(MISSION_REWARD_RESOURCE_PREFIX.Length);
					int chapterID;
					try
					{
						chapterID = int.Parse(chapterID_string);
					}
					catch(System.Exception e)
					{
						TDebug.LogError("error in swrve booster id "+e.Message);
						continue;
					}
					//Get chapter
					if (CampaignInterface.GetAllChapters().ContainsKey(chapterID))
					{
						//get chapter
						ChapterData chapter = CampaignInterface.GetAllChapters()[chapterID];
						//get rs from swrve
						SwrveResource resource = SwrveComponent.Instance.SDK.ResourceManager.GetResource(resID);
						//process chapter
						_processChapterMissions(chapter, resource);
					}
					else
					{
						log("resource_id"+resID +" not found");
					}
				}
			}
		}
	}
	
	//process chapter missions
	private static void _processChapterMissions(ChapterData chapter, SwrveResource resource)
	{
		// Holds the parsed reward id for one key and is set back to -1 after each use.
		int reward_id = -1;
		System.Text.RegularExpressions.Regex reg_ex = new System.Text.RegularExpressions.Regex(MISSION_REWARD_RESOURCE_MISSION_REGEX);
		foreach (string key in resource.Attributes.Keys)
		{
			if (key.StartsWith(MISSION_RESOURCE_PLAYER_HP_PREFIX))
			{
				// The number after the prefix is 1-based like the reward keys and becomes the
				// index into chapter.Missions after the decrement below.
				string mission_id_string = key.Substring(MISSION_RESOURCE_PLAYER_HP_PREFIX.Length);
				int mission_id;
				try
				{
					mission_id = int.Parse(mission_id_string);
				}
				catch(System.Exception e)
				{
					TDebug.LogError("error in mission_id_string "+e.Message);
					continue;
				}
				if (mission_id <= 0 || mission_id > chapter.Missions.Count)
				{
					continue;
				}
				mission_id--;
				int user_hp;
				try
				{
					user_hp = int.Parse(resource.Attributes[key]);
				}
				catch(System.Exception e)
				{
					TDebug.LogError("error in swrve mission user hp "+e.Message);
					continue;
				}
				// Zero or negative HP leaves the mission's existing value.
				if (user_hp > 0)
				{
					MissionsInterface.GetMissionById(chapter.Missions[mission_id]).PlayerHP = user_hp;
				}
			}
			else if (key.StartsWith(MISSION_RESOURCE_OPPONENT_HP_PREFIX))
			{
				string mission_id_string = key.Substring(MISSION_RESOURCE_OPPONENT_HP_PREFIX.Length);
				int mission_id;
				try
				{
					mission_id = int.Parse(mission_id_string);
				}
				catch(System.Exception e)
				{
					TDebug.LogError("error in mission_id_string "+e.Message);
					continue;
				}
				if (mission_id <= 0 || mission_id > chapter.Missions.Count)
				{
					continue;
				}
				mission_id--;
				int opp_hp;
				try
				{
					opp_hp = int.Parse(resource.Attributes[key]);
				}
				catch(System.Exception e)
				{
					TDebug.LogError("error in swrve mission user hp "+e.Message);
					continue;
				}
				if (opp_hp > 0)
				{
					MissionsInterface.GetMissionById(chapter.Missions[mission_id]).OpponentHP = opp_hp;
				}
			}
			else
			{
				
				log("process "+key);
				System.Text.RegularExpressions.Match reg_ex_match = reg_ex.Match(key);
				// Keys that match neither HP prefix nor this pattern are ignored.
				if (reg_ex_match.Success && reg_ex_match.Groups.Count == MISSION_REWARD_RESOURCE_MISSION_REGEX_MATCHES + 1)
				{
					//check mission id
					int mission_id;
					try
					{
						mission_id = int.Parse(reg_ex_match.Groups[1].ToString());
					}
					catch(System.Exception e)
					{
						TDebug.LogError("error in swrve mission id "+e.Message);
						continue;
					}
					// Mission numbers must lie within 1..Missions.Count; mission_3 becomes index 2
					// after the decrement below.
					if (mission_id <= 0 || mission_id > chapter.Missions.Count)
					{
						continue;
					}
					mission_id--; //Important !!!!!
					log("mission int "+mission_id+"ok");
					//check reward id
					int award_id;
					try
					{
						award_id = int.Parse(reg_ex_match.Groups[2].ToString());
					}
					catch(System.Exception e)
					{
						TDebug.LogError("error in swrve mission id "+e.Message);
						continue;
					}
					// The reward slot is checked against the mission's AwardId array length in the
					// same way; reward_2 becomes index 1.
					if (award_id <= 0 || award_id > MissionsInterface.GetMissionById(chapter.Missions[mission_id]).AwardId.Length)
					{
						continue;
					}
					award_id--; //Important !!!!!
					log("award_id int "+award_id+"ok");
					//Get reward id
					try
					{
						//Check result string from swrve
						reward_id = int.Parse(resource.GetAttribute<string>(key, "error"));
					}
					catch(System.Exception)
					{
						continue;
					}
					// An unparsable value, including the "error" default, skips the key above; a
					// negative id leaves the slot unchanged.
					if (reward_id >= 0)
					{
						MissionsInterface.GetMissionById(chapter.Missions[mission_id]).AwardId[award_id] = reward_id;
					}
					reward_id = -1;
					
				}
			}
		}
		
	}
	
	private static void log(string msg)
	{
	}
	
}
