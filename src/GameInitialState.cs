using System.Collections.Generic;

/// <summary>
/// A fixed state that a game starts from instead of a new deal (a tutorial mission's table).
/// </summary>
public class GameInitialState
{
	/// <summary>Writes the state into game.Data before the game starts.</summary>
	public virtual void SetInitialState(GameManager game)
	{
	}

	/// <summary>The messages that start the game from that state; null for none.</summary>
	public virtual List<GameMessage> GetInitialMessages(GameManager game)
	{
		return null;
	}
}
