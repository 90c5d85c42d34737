/// <summary>
/// Award kinds; the default value is Gold, not the member named NULL.
/// </summary>
public enum AwardType
{
	Gold,
	Card,
	Shard,
	Booster,
	RandomCard,
	GoldDoubler,
	Feature,
	ShardAndGold,
	NULL,
	CardPick
}
