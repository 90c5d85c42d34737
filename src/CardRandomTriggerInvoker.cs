using UnityEngine;

/// <summary>
/// Runs every AfterCardsRandom trigger, with no condition, when a CARDS_RANDOM_DONE message is
/// created.
/// </summary>
public class CardRandomTriggerInvoker : GameTriggerInvoker
{
	public CardRandomTriggerInvoker()
	{
	}
	
	public override void OnGameMessageCreated(GameManager game, GameMessage msg)
	{
		if (msg.Type == GameMessageType.CARDS_RANDOM_DONE)
		{
			for (int n = 0; n < triggers.Count; n++)
			{
				// No parameters are checked and no role card is saved.
				game.RunTrigger(triggers[n]);
			}
		}
	}
	
	public override bool IsTriggerMatching(GameTrigger trigger)
	{
		return trigger.Type == GameTriggerType.AfterCardsRandom;
	}
}
