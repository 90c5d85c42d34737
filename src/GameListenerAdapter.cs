/*
 * Gives every GameListener callback an empty virtual body, so a subclass overrides only the events
 * it handles and ignores the rest. The using directive is needed only for the nested message lists
 * that OnAnimationStarted takes.
 */
using System.Collections.Generic;

/// <summary>
/// A GameListener whose every callback does nothing; players, interfaces, processors and game
/// components override the ones they need.
/// </summary>
public class GameListenerAdapter : GameListener
{
	public virtual void Initialize(GameManager game)
	{
	}

	public virtual void OnGameStarted(GameManager game, int startingPlayer, bool specifiedInitialState)
	{
	}

	public virtual void OnGameMessageCreated(GameManager game, GameMessage msg)
	{
	}

	public virtual void OnNonprocesedGameMessageCreated(GameManager game, GameMessage msg)
	{
	}

	public virtual void OnGameMessage(GameManager game, GameMessage msg)
	{
	}

	public virtual void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
	}

	public virtual void OnGamePaused(GameManager game, bool isPaused)
	{
	}

	/// <summary>
	/// Each inner list is one group of messages. The base body ignores them all, so an override
	/// need not call it.
	/// </summary>
	public virtual void OnAnimationStarted(GameManager game, List<List<GameMessage>> messages)
	{
	}

	public virtual void OnAnimationFinished(GameManager game)
	{
	}

	public virtual void OnAnimationMessageStarted(GameManager game, GameMessage msg)
	{
	}

	public virtual void OnAnimationMessageFinished(GameManager game, GameMessage msg)
	{
	}

	public virtual void OnLeaveGame(GameManager game)
	{
	}

	public virtual void BeforeGameMessage(GameManager game, GameMessage msg)
	{
	}

	/// <summary>
	/// Empty like the others, so a subclass that does not override this receives log text and drops
	/// it.
	/// </summary>
	public virtual void OnGameLog(GameManager game, string log)
	{
	}
}
