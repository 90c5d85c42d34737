/// <summary>
/// Five booster tiers in declared order, from Paper at zero to Hero at four.
/// </summary>
public enum CardBoosterRarity
{
	Paper,
	Bronze,
	Silver,
	Gold,
	Hero
}
