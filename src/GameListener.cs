/// <summary>
/// Callbacks for following a game, each one passed its GameManager: initialization; start, with the
/// starting player; message creation, processing and a before-message hook; the finish, with its
/// result; pausing; animation batches given as lists of message lists, plus the start and finish of
/// each message's animation; leaving the game; and log text.
/// </summary>
public interface GameListener
{
	void Initialize(GameManager game);

	void OnGameStarted(GameManager game, int startingPlayer, bool specifiedInitialState);

	void OnGameMessageCreated(GameManager game, GameMessage msg);

	void OnNonprocesedGameMessageCreated(GameManager game, GameMessage msg);

	void OnGameMessage(GameManager game, GameMessage msg);

	void OnGameFinished(GameManager game, GameMessage msg, GameResult result);

	void OnGamePaused(GameManager game, bool isPaused);

	void OnAnimationStarted(GameManager game, System.Collections.Generic.List<System.Collections.Generic.List<GameMessage>> messages);

	void OnAnimationFinished(GameManager game);

	void OnAnimationMessageStarted(GameManager game, GameMessage msg);

	void OnAnimationMessageFinished(GameManager game, GameMessage msg);

	void OnLeaveGame(GameManager game);

	void BeforeGameMessage(GameManager game, GameMessage msg);

	void OnGameLog(GameManager game, string log);
}
