/// <summary>
/// When an event bonus counts: for a card put on the table, for the cards the team holds, or for a skill used.
/// </summary>
public enum TourmentEventBonusCondition
{
	OnTable,
	Team,
	Used
}
