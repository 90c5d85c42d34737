/// <summary>
/// The five tiers in booster rarity order, then None last with value five.
/// </summary>
public enum CardFacture
{
	Paper,
	Bronze,
	Silver,
	Gold,
	Hero,
	None
}
