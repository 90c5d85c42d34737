/// <summary>
/// Seven rarity tiers in declared order, from Base at zero to Legendary at six.
/// </summary>
public enum AvatarRarity
{
	Base,
	Common,
	Uncommon,
	Rare,
	Exceptional,
	Epic,
	Legendary
}
