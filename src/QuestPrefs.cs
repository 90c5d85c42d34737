/// <summary>
/// Keys counting cards, heroes and mercenaries used (also per colour), lost and killed, plus byte,
/// short or int value types.
/// </summary>
public enum QuestGameKeys
{
	CardUsed,
	HeroUsed,
	MercenaryUsed,
	RedHeroUsed,
	BlueHeroUsed,
	GreenHeroUsed,
	DustHeroUsed,
	RedMercenaryUsed,
	BlueMercenaryUsed,
	GreenMercenaryUsed,
	DustMercenaryUsed,
	CardsLost,
	MercenaryLost,
	HeroesLost,
	CardsKilled,
	MercenaryKilled,
	HeroesKilled,
}

public enum QuestVarDataType
{
	ByteData,
	ShortData,
	IntData,
}
