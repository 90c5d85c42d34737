/// <summary>
/// Shows the match's messages on the in-match screen: it opens GameGui when the game starts
/// (when the options ask for graphics) and plays each animation message on it, as the message found the match.
/// </summary>
public class GuiMessageProcessorInterface : MessageProcessorInterface
{
	public GuiMessageProcessorInterface()
	{
	}

	public override void OnGameStarted(GameManager game, int startingPlayer, bool specifiedInitialState)
	{
		if (game.Options.CreateGraphic)
			GameGui.Open(game);
	}

	public override void OnGameMessage(GameManager game, GameMessage msg)
	{
		if (GameGui.Instance == null)
			return;
		if (msg.IsAnimationMessage && msg.Type != GameMessageType.ANIM_BLOCK_BEGIN && msg.Type != GameMessageType.ANIM_BLOCK_END)
			GameGui.Instance.Keep(game, msg);
		GameGui.Instance.Refresh(game);
	}

	public override void OnGameFinished(GameManager game, GameMessage msg, GameResult result)
	{
		if (GameGui.Instance != null)
			GameGui.Instance.Refresh(game);
	}

	public override void OnLeaveGame(GameManager game)
	{
		if (GameGui.Instance != null)
			GameGui.Instance.Close();
	}

	protected override ActionDelegate PlayAnimation(GameManager game, GameMessage msg, ActionDelegate onFinish)
	{
		if (GameGui.Instance == null)
		{
			onFinish();
			return null;
		}
		return GameGui.Instance.PlayAnimation(game, msg, onFinish);
	}

	public override void RefreshImmediately(GameManager game)
	{
		if (GameGui.Instance != null)
			GameGui.Instance.RefreshImmediately(game);
	}
}
