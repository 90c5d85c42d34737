/// <summary>
/// Four card rarity tiers, from Base at zero to Rare at three.
/// </summary>
public enum CardRarity
{
	Base,
	Common,
	Uncommon,
	Rare
}
