/// <summary>
/// Deck check results; the last member covers both failures at once instead of using flags.
/// </summary>
public enum DeckCorrectness
{
	Correct,
	IncorrectCardCount,
	IncorrectRisk,
	IncorrectCardCountAndRisk
}
