using UnityEngine;

/// <summary>
/// Runs BeforeCardPut triggers on ON_CARD_PUT and AfterCardPut triggers on CARD_PUT_DONE, filtered
/// by an optional SLOT_ID. The slot comes from the message. A message without SlotId reuses the
/// last slot seen, so a CARD_PUT_DONE with no slot refers to the preceding put.
/// </summary>
public class CardPutTriggerInvoker : GameTriggerInvoker
{
	/// <summary>
	/// Slot of the latest message checked, kept across messages as the fallback for messages
	/// without SlotId.
	/// </summary>
	private SlotID lastCardPutSlot;
	
	public CardPutTriggerInvoker()
	{
	}
	
	public override void OnGameMessage(GameManager game, GameMessage msg)
	{
		if (msg.Type == GameMessageType.ON_CARD_PUT)
		{
			for (int n = 0; n < triggers.Count; n++)
			{
				CheckTrigger(game, triggers[n], msg, GameTriggerType.BeforeCardPut);
			}
		}
		
		if (msg.Type == GameMessageType.CARD_PUT_DONE)
		{
			for (int n = 0; n < triggers.Count; n++)
			{
				CheckTrigger(game, triggers[n], msg, GameTriggerType.AfterCardPut);
			}
		}
	}
	
	public override bool IsTriggerMatching(GameTrigger trigger)
	{
		return trigger.Type == GameTriggerType.BeforeCardPut || trigger.Type == GameTriggerType.AfterCardPut;
	}
	
	private void CheckTrigger(GameManager game, GameTrigger trigger, GameMessage msg, GameTriggerType type)
	{
		SlotID inMessage = (SlotID)(msg.IntParameters.ContainsKey(GameMessageParameter.SlotId) ? msg.IntParameters[GameMessageParameter.SlotId] : ((int)lastCardPutSlot));
		lastCardPutSlot = inMessage;
		int player, slot;
		GameHelper.GetTableSlotInfo(inMessage, out player, out slot);
		int cardInSlot = game.Data.Players[player].GameSlots[slot].TopCard;
		
		// The slot is resolved and remembered before this type check, once per trigger checked, so
		// triggers of the other type still update lastCardPutSlot.
		if (trigger.Type != type)
			return;

		SlotID triggerSlot = FUF_Parameters.GetParameter<SlotID>(trigger.Parameters, "SLOT_ID", SlotID.None);
		// SlotID.None, the default, matches any slot. The role card is the top card now lying in
		// the slot.
		if (triggerSlot == SlotID.None || triggerSlot == inMessage)
		{
			FUF_Parameters.SaveRoleCard(game, "TRIGGERED_CARD", cardInSlot);
			game.RunTrigger(trigger);
		}
	}
}
