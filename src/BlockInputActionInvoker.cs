using System.Collections.Generic;

/// <summary>
/// Action that shows or hides the loading overlay to block input, and hides it again when the game
/// finishes.
/// </summary>
public class BlockInputActionInvoker : GameActionInvoker
{
	public BlockInputActionInvoker()
	{
	}
	
	public override List<GameMessage> OnTrigger(GameManager game, GameTrigger trigger, GameAction action)
	{
		// BLOCK_ENABLED defaults to 1, so an action without it blocks; any other value hides the
		// overlay.
		int block = FUF_Parameters.GetParameter<int>(action.Parameters, "BLOCK_ENABLED", 1);
		if (block == 1)
		{
			Loading.Instance.Show(this, 0, string.Empty);
		}
		else
		{
			Loading.Instance.Hide(this);
		}
		return null;
	}
	
	public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
		Loading.Instance.Hide(this);
	}
	
}
