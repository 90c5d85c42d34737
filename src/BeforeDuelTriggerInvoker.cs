/// <summary>
/// Runs BeforeDuel triggers when a BEFORE_DUEL message is created. Each trigger is checked against
/// the message's duel index. When it matches, the two dueling cards are saved as roles before the
/// trigger runs.
/// </summary>
public class BeforeDuelTriggerInvoker : GameTriggerInvoker
{
	public BeforeDuelTriggerInvoker()
	{
	}
	
	public override void OnGameMessageCreated(GameManager game, GameMessage msg)
	{
		if (msg.Type == GameMessageType.BEFORE_DUEL)
		{
			for (int n = 0; n < triggers.Count; n++)
			{
				CheckTrigger(game, triggers[n], msg);
			}
		}
	}
	
	public override bool IsTriggerMatching(GameTrigger trigger)
	{
		return trigger.Type == GameTriggerType.BeforeDuel;
	}
	
	private void CheckTrigger(GameManager game, GameTrigger trigger, GameMessage msg)
	{
		// A trigger without DUEL_NUMBER gets -1, which matches any duel. For example, DUEL_NUMBER
		// 2 runs only when the message's Duel is 2.
		int duelNumber = trigger.Parameters.ContainsKey("DUEL_NUMBER") ? (int)trigger.Parameters["DUEL_NUMBER"] : -1;
		int duel = msg.IntParameters[GameMessageParameter.Duel];
		// A pair missing a card fights no duel.
		if (msg.IntParameters[GameMessageParameter.CardId0] < 0 || msg.IntParameters[GameMessageParameter.CardId1] < 0)
			return;
		if (duelNumber == -1 || duelNumber == duel)
		{
			FUF_Parameters.SaveRoleCard(game, "TRIGGERED_CARD_1", msg.IntParameters[GameMessageParameter.CardId0]);
			FUF_Parameters.SaveRoleCard(game, "TRIGGERED_CARD_2", msg.IntParameters[GameMessageParameter.CardId1]);
			game.RunTrigger(trigger);
		}
	}
}
