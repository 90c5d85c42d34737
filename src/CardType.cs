/// <summary>
/// Hero is 0, so a default-initialised value reads as Hero.
/// </summary>
public enum CardType
{
	Hero,
	Mercenary,
	Normal,
	Support
}

/// <summary>The card types as a skill's parameter names them.</summary>
public static class ParameterType
{
	public const CardType Support = CardType.Support;
}
