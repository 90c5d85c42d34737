/// <summary>
/// What a card must have for an event bonus: a card type, an element, a faction, a value of at least (MinRisk) or at
/// most (MaxRisk) the bonus's Value, or one of the bonus's skills.
/// </summary>
public enum TourmentEventBounusType
{
	CardType,
	Element,
	Faction,
	MinRisk,
	MaxRisk,
	Skill
}
