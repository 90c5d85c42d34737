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
