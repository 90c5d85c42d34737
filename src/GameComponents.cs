/// <summary>Writes the game's log lines to the debug log.</summary>
public class GameDebug : GameComponent
{
	public override void OnGameLog(GameManager game, string log)
	{
		TDebug.Log(log);
	}
}

/// <summary>
/// A single-player tutorial game: when it ends, the mission's progress is written to the
/// player's tutorial status (the next mission follows a won one).
/// </summary>
public class FUF_SinglePlayer : GameComponent
{
	public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
		FUFStatus status = game.Options.Users[game.Options.DevicePlayer].FUF_Status;
		if ((int)result == game.Options.DevicePlayer && status.NextMission == game.Options.FUFMissionNumber)
			status.NextMission = game.Options.FUFMissionNumber + 1;
	}
}

/// <summary>
/// Claims the game's end for the player: the game is left once its result has been shown for ResultTime seconds,
/// unless a tap on the in-match screen leaves it earlier.
/// </summary>
public class AutoClaimGameOver : GameComponent
{
	public const float ResultTime = 3f;

	public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
		Scheduler.Instance.AddTask(ResultTime, delegate { GameScene.Instance.LeaveFinishedGame(game); });
	}
}

/// <summary>
/// The round timer of a match against another player, as ServerPlayer starts it (TIMER_STARTED: the seat whose time
/// runs, and its moments Time1 and Time2 on the server's clock) and cancels it (TIMER_CANCEL). It counts to those
/// moments on the server's clock read in real seconds (SmartfoxScheduler.GetSynchronizedRealTime), as the server and
/// the other game do, whatever frames this game runs: past Time1 the messages are checked with the server
/// (SYNC_TIMER_CHECK_MESSAGE); past Time2 that seat loses by the timer.
/// </summary>
public class RoundTimer : GameComponent
{
	private const float CheckPeriod = 0.1f;

	public override void OnGameMessageCreated(GameManager game, GameMessage msg)
	{
		if (msg.Type == GameMessageType.TIMER_STARTED)
		{
			Stop();
			int loser = msg.IntParameters[GameMessageParameter.User];
			System.DateTime now = SmartfoxScheduler.Instance.GetSynchronizedRealTime();
			System.DateTime check = System.DateTime.UtcNow + (Moment(msg, GameMessageParameter.Time1) - now);
			System.DateTime end = System.DateTime.UtcNow + (Moment(msg, GameMessageParameter.Time2) - now);
			Scheduler.Instance.AddPeriodicTask(CheckPeriod, this, delegate
			{
				if (System.DateTime.UtcNow >= end)
				{
					Stop();
					game.ProcessMessage(new GameMessage(GameMessageType.GAME_OVER, GameMessageParameter.Player, game.Options.DevicePlayer,
						GameMessageParameter.User, 1 - loser, GameMessageParameter.Surrender, (int)GameResultReason.TimerFinished));
				}
				else if (System.DateTime.UtcNow >= check)
				{
					check = System.DateTime.MaxValue;
					game.ProcessMessage(new GameMessage(GameMessageType.SYNC_TIMER_CHECK_MESSAGE, GameMessageParameter.Player, game.Options.DevicePlayer));
				}
			});
		}
		else if (msg.Type == GameMessageType.TIMER_CANCEL)
		{
			Stop();
		}
	}

	public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
		Stop();
	}

	public override void OnLeaveGame(GameManager game)
	{
		Stop();
	}

	private static System.DateTime Moment(GameMessage msg, GameMessageParameter time)
	{
		return System.DateTime.FromBinary(long.Parse(msg.StringParameters[time]));
	}

	private void Stop()
	{
		Scheduler.Instance.CancelTasksFromOwner(this);
	}
}
