using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Action that shows text decoded from its parameters, either as a debug-text animation or as a
/// delayed error log.
/// </summary>
public class DebugTextActionInvoker : GameActionInvoker
{
	public DebugTextActionInvoker()
	{
	}
	
	public override List<GameMessage> OnTrigger(GameManager game, GameTrigger trigger, GameAction action)
	{
		string debugText = FUF_Parameters.DecodeText(game, action.Parameters);
		float time = FUF_Parameters.GetParameter<float>(action.Parameters, "TIME", 0);
		int mode = FUF_Parameters.GetParameter<int>(action.Parameters, "USE_GAME_MESSAGE", 0);
		
		// USE_GAME_MESSAGE 1 returns an animation block for the device player that wraps the text,
		// shown for TIME. Any other value logs the text instead.
		if (mode == 1)
		{
			return new List<GameMessage>
			{
				new GameMessage(GameMessageType.ANIM_BLOCK_BEGIN, GameMessageParameter.Player, game.Options.DevicePlayer),
				new GameMessage(GameMessageType.ANIM_DEBUG_TEXT, GameMessageParameter.Player, game.Options.DevicePlayer,
					GameMessageParameter.Text, debugText,
					GameMessageParameter.Time, time),
				new GameMessage(GameMessageType.ANIM_BLOCK_END, GameMessageParameter.Player, game.Options.DevicePlayer)
			};
		}
		else
		{
			// The log is scheduled after TIME (default 0) and no messages are returned.
			Scheduler.Instance.AddTask(time, delegate()
			{
				UnityEngine.Debug.LogError(debugText);
			});

			return null;
		}
	}
}
