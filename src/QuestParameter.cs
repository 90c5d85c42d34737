/// <summary>
/// A quest's parameters, by the configuration's "paramId"; the building values are also what a BuildingType parameter
/// holds. 3 has no name: it is the league of a ReachLeagueX quest, which RankingData passes as a number.
/// </summary>
public enum QuestParameter
{
	GameType = 0,
	CardType = 1,
	Chapter = 2,
	Mission = 4,
	BuildingType = 5,
	BuildingTypeArena = 6,
	BuildingTypeArmory = 7,
	BuildingTypeCampaign = 8,
	BuildingTypeCardAlbum = 9,
	SinglePlayerGame = 10,
	NPCBuildingArenaA = 11,
	NPCBuildingArenaB = 12
}
