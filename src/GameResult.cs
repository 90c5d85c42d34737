/// <summary>
/// Explicit values fix the integer for each outcome, from 0 to 5.
/// </summary>
public enum GameResult
{
	WinPlayer0 = 0,
	WinPlayer1 = 1,
	Draw = 2,
	Surrender = 3,
	TwoSideGiveUp = 4,
	NotSpecified = 5
}
