/// <summary>
/// The campaign missions that the configuration defines, by id.
/// </summary>
public static class MissionsInterface
{
	private static MissionsAll missions = new MissionsAll();

	/// <summary>Adds the mission under id, or replaces the one the id had, so parsing the configuration again updates it.</summary>
	public static void AddMission(MissionData mission, int id)
	{
		missions.Missions[id] = mission;
	}

	/// <summary>The mission with this id, or null when the configuration has none.</summary>
	public static MissionData GetMissionById(int id)
	{
		return missions.Missions.SafeGet(id);
	}
}
