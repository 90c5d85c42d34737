/// <summary>
/// Destination screens; the zero default is ArenaDefault, not the member named Default.
/// </summary>
public enum GoToScreen
{
	ArenaDefault,
	Crafting,
	ArenaRanking,
	Campaign,
	ArenaCasual,
	ArenaFriends,
	BuildingType,
	CampaignMissionXInChapterY,
	City,
	ShopBooster,
	OptionsTab,
	Default,
	Events,
	Quests,
	Vassals
}
