/// <summary>
/// Runs BeforeSkill triggers when a BEFORE_SKILL message is created, saving the skill's card as
/// TRIGGERED_CARD first.
/// </summary>
public class BeforeSkillTriggerInvoker : GameTriggerInvoker
{
	public BeforeSkillTriggerInvoker()
	{
	}
	
	public override void OnGameMessageCreated(GameManager game, GameMessage msg)
	{
		if (msg.Type == GameMessageType.BEFORE_SKILL)
		{
			for (int n = 0; n < triggers.Count; n++)
			{
				CheckTrigger(game, triggers[n], msg);
			}
		}
	}
	
	public override bool IsTriggerMatching(GameTrigger trigger)
	{
		return trigger.Type == GameTriggerType.BeforeSkill;
	}
	
	private void CheckTrigger(GameManager game, GameTrigger trigger, GameMessage msg)
	{
		// PLAYER defaults to -1, which means any player; otherwise only the message's player
		// matches.
		int player = FUF_Parameters.GetParameter<int>(trigger.Parameters, "PLAYER", -1);
		int playerInMessage = msg.Player;
		if (player == -1 || player == playerInMessage)
		{
			FUF_Parameters.SaveRoleCard(game, "TRIGGERED_CARD", msg.IntParameters[GameMessageParameter.CardId]);
			game.RunTrigger(trigger);
		}
	}
}
