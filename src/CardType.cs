/// <summary>
/// Hero is 0, so a default-initialised value reads as Hero.
/// </summary>
public enum CardType
{
	Hero,
	Mercenary
}
