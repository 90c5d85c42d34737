/// <summary>
/// Picks who moves first: a random player, or player 0 or 1.
/// </summary>
public enum PlayerOrder
{
	RandomFirstPlayer,
	FirstPlayer0,
	FirstPlayer1,
}
