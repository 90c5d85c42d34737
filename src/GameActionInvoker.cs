using System.Collections.Generic;

/// <summary>
/// Does the actions of one GameActionType when their trigger runs; the messages it returns are
/// played in the game.
/// </summary>
public abstract class GameActionInvoker : GameComponent
{
	public abstract List<GameMessage> OnTrigger(GameManager game, GameTrigger trigger, GameAction action);
}
