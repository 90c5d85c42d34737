using System.Collections.Generic;
using System;
/// <summary>
/// Relays locally created game messages to the server and feeds server messages, timer changes and
/// game over back into the GameManager.
/// </summary>
public class ServerPlayer : Player
{
	private GameManager game;
	private string uuid;
	private bool errorDialogVisible = false;
	
	private ServerGameConnection connection;
	/// <summary>
	/// Sending a message of one of these types makes the connection flush right after it (see
	/// ShouldFlushAfterThisMessage).
	/// </summary>
	private readonly GameMessageType[] messageTypesToFlush = new GameMessageType[]
	{
		GameMessageType.CARDS_RANDOM_DONE,
		GameMessageType.CARD_PUT_DONE,
		GameMessageType.SKILL_DONE,
		GameMessageType.BATTLE_PHASE_END_DONE,
		GameMessageType.END_ROUND_DONE,
		GameMessageType.USER_INTERACTION_DONE,
		GameMessageType.BEGIN_ROUND_DONE,
		GameMessageType.CHAT
	};
	
	public ServerPlayer(string uuid)
	{
		this.uuid = uuid;
	}
	
	public override void OnGameStarted(GameManager game, int startingPlayer, bool specifiedInitialState)
	{	
		this.game = game;
		// The connection exists only from here on, so the other handlers assume OnGameStarted has
		// already run.
		connection = new ServerGameConnection(game.Options.DevicePlayer, uuid, true);
		connection.ShouldSendMessage = ShouldMessageBeSend;
		connection.ShouldFlushAfterMessage = ShouldFlushAfterThisMessage;
		connection.OnTimerChanged += OnTimerChanged;
		connection.OnGameOver += OnGameOver;
		connection.OnMessagesArrived += OnMessagesArrived;
		connection.StartConnection();
	}
	
	public override void OnGameMessageCreated(GameManager game, GameMessage msg)
	{
		// Pass messages to server.
		connection.SendMessage(msg);
	}
	
	public override void OnGameMessage(GameManager game, GameMessage msg)
	{
		if (msg.Type == GameMessageType.SYNC_TRY_GAME_OVER)
		{
			// An event's match reports the event's points with its result.
			TourmentEventGameComponent eventGame = game.GetComponent<TourmentEventGameComponent>();
			GameResult result = GameHelper.GetGameResult(msg);
			connection.TryGameOver(result, msg.ResultReason, eventGame == null ? null : eventGame.GetGameOverParameters(result == (GameResult)game.Options.DevicePlayer));
		}
		else if (msg.Type == GameMessageType.ON_BEGIN_ROUND && msg.Player == game.Options.DevicePlayer)
		{
			// The timer is set inside OnSynchronize so it is stamped with the server-synchronized
			// time rather than the device clock.
			SmartfoxScheduler.Instance.OnSynchronize(delegate()
			{
			    connection.SetTimer(game.Options.DevicePlayer,
					SmartfoxScheduler.Instance.GetSynchronizedTime(),
					false);
			});
		}
		else if ((msg.Type == GameMessageType.END_ROUND_DONE && msg.Player == game.Options.DevicePlayer && game.Data.RoundCounter != 7) ||
		         (msg.Type == GameMessageType.BATTLE_PHASE_END_DONE  && msg.Player == game.Options.DevicePlayer) ||
		         (msg.Type == GameMessageType.RESTART_PUT_PHASE_DONE && msg.Player == game.Options.DevicePlayer))
		{
			// When the device player finishes the battle phase, or its battle restarts the put phase,
			// or it ends a round while RoundCounter is not 7, the opponent's timer starts.
			SmartfoxScheduler.Instance.OnSynchronize(delegate()
			{
				connection.SetTimer(game.Options.OpponentPlayer,
					SmartfoxScheduler.Instance.GetSynchronizedTime(),
					false);
			});
		}
		else if (msg.Type == GameMessageType.SYNC_TIMER_CHECK_MESSAGE)
		{
			connection.CheckMessages(false);
		}
		else if (msg.Type == GameMessageType.END_ROUND_DONE && msg.Player == game.Options.DevicePlayer && game.Data.RoundCounter == 7)
		{
			// When RoundCounter is 7 the device player's timer starts again (force) instead of being
			// passed on: the battle follows, whose messages the other game awaits from this one until
			// its BATTLE_PHASE_END_DONE, or the RESTART_PUT_PHASE_DONE of a battle that restarts the
			// put phase, passes the timer on. ShouldFlushAfterThisMessage also skips the flush for
			// this case.
			SmartfoxScheduler.Instance.OnSynchronize(delegate()
			{
				connection.SetTimer(game.Options.DevicePlayer, SmartfoxScheduler.Instance.GetSynchronizedTime(), true);
			});
		}
	}
	
	public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
		connection.FinishConnection(true);
	}
	
	public override void OnAnimationMessageFinished(GameManager game, GameMessage msg)
	{
		// If the opponent moves first, its timer starts only after the game-start animation has
		// finished.
		if (msg.Type == GameMessageType.ANIM_GAME_STARTED && game.Data.ActivePlayer == game.Options.OpponentPlayer)
		{
			SmartfoxScheduler.Instance.OnSynchronize(delegate()
			{
			    connection.SetTimer(game.Options.OpponentPlayer,
					SmartfoxScheduler.Instance.GetSynchronizedTime(),
					false);
			});
		}
	}
	
	private void OnMessagesArrived(ServerGameConnection connection, List<GameMessage> messsages)
	{
		for (int n = 0; n < messsages.Count; n++)
		{
			game.ProcessMessage(messsages[n], false);
		}
	}
	
	private void OnTimerChanged(ServerGameConnection connection, bool isEnabled, int player, DateTime timestamp)
	{
		if (isEnabled)
		{
			// Example: with MaxRoundTime 30 and AdditionalRoundTime 15, Time1 is timestamp + 30 s
			// and Time2 is timestamp + 45 s. Both are sent as DateTime.ToBinary strings.
			GameMessage message = new GameMessage(GameMessageType.TIMER_STARTED,
				GameMessageParameter.Player, game.Options.DevicePlayer,
				GameMessageParameter.User, player,
				// User1 can answer before time1, after it only internet check is performed,
				// user2 can answer before time2 (after time1), after it user lose
				GameMessageParameter.Time1, timestamp.AddSeconds(BalanceInterface.GetCurrentBalance().MaxRoundTime).ToBinary().ToString(),
				GameMessageParameter.Time2, timestamp.AddSeconds(BalanceInterface.GetCurrentBalance().MaxRoundTime + BalanceInterface.GetCurrentBalance().AdditionalRoundTime).ToBinary().ToString());
			game.ProcessMessage(message);
			// if the timer is not for the active player, check messages
			if (player != game.Data.ActivePlayer)
			{
				connection.CheckMessages(false);
			}
		}
		else
		{
			GameMessage message = new GameMessage(GameMessageType.TIMER_CANCEL, GameMessageParameter.Player, game.Options.DevicePlayer);
			game.ProcessMessage(message);
		}
	}
	
	private void OnGameOver(ServerGameConnection connection, GameResult result, GameResultReason gameResultReason)
	{
		GameMessage message = new GameMessage(GameMessageType.GAME_OVER,
			GameMessageParameter.Player, game.Options.DevicePlayer,
			GameMessageParameter.User, (int)result,
			GameMessageParameter.Surrender, (int)gameResultReason);
		game.ProcessMessage(message);
	}
	
	/// <summary>
	/// Local-only messages are never sent: start and over animations, timer and sync messages, and
	/// anything attributed to this remote player's own number.
	/// </summary>
	private bool ShouldMessageBeSend(GameMessage msg)
	{
		if (msg.Type == GameMessageType.NONE || msg.Type == GameMessageType.GAME_STARTED_DONE || msg.Type == GameMessageType.ANIM_GAME_STARTED ||
		   msg.Type == GameMessageType.ANIM_GAME_OVER)
		{
			return false;
		}
		
		if (msg.IsTimerMessage)
			return false;
		
		if (msg.IsSynchronizeMessage)
			return false;
		
		if (msg.Player == this.PlayerNumber)
			return false;
		
		return true;
	}
	
	
	private bool ShouldFlushAfterThisMessage(GameMessage msg)
	{
		// The END_ROUND_DONE of round 7, on which OnGameMessage starts the device player's own
		// timer again, does not force a flush: the battle's messages follow it.
		if (msg.Type == GameMessageType.END_ROUND_DONE && game.Data.RoundCounter == 7)
			return false;
		
		if (messageTypesToFlush.Contains(msg.Type))
			return true;
		
		if (msg.IsGameOver)
			return true;
		
		return false;
	}
	
	
}
