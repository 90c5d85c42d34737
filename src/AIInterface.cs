using System.Collections.Generic;

/// <summary>
/// A seat's choices made by the computer, a moment after they are asked for: a put whose card
/// beats the card it faces, else a put facing an empty slot, else any put; the first card or slot
/// a skill asks for; otherwise the end of the round. It uses no skills of its own accord.
/// </summary>
public class AIInterface : PlayerInterface
{
	/// <summary>Seconds the computer takes to choose.</summary>
	public float ThinkingTime = 0.5f;

	public AIInterface()
	{
	}

	protected override void OnChoiceRequest(GameManager game)
	{
		Scheduler.Instance.AddTask(ThinkingTime, delegate
		{
			if (IsDuringChoose && !game.IsFinished)
				BroadcastChoice(Pick(game));
		});
	}

	private PlayerChoiceInfo Pick(GameManager game)
	{
		List<PlayerChoiceInfo> puts = Choices.FindAll(info => info.Subtype == ChoiceSubtype.Put);
		PlayerChoiceInfo best = null;
		foreach (PlayerChoiceInfo put in puts)
		{
			SlotID slot = (SlotID)put.ElementID;
			if (!GameHelper.IsTableSlot(slot))
				continue;
			int p, s;
			GameHelper.GetTableSlotInfo(GameHelper.GetOppositeSlot(slot), out p, out s);
			int opposite = game.Data.Players[p].GameSlots[s].TopCard;
			if (opposite >= 0)
			{
				GameLogicDuel.DuelResult result = GameLogicDuel.SimulateDuel(game.Data.GetCardDataForLocalId(put.InitialCard), game.Data.GetCardDataForLocalId(opposite));
				if (result == GameLogicDuel.DuelResult.Attack)
					return put;
			}
			else if (best == null)
			{
				best = put;
			}
		}
		if (best != null)
			return best;
		if (puts.Count > 0)
			return puts[0];
		PlayerChoiceInfo request = Choices.Find(info => info.Subtype == ChoiceSubtype.ParameterRequest);
		if (request != null)
			return request;
		return Choices.Find(info => info.Type == ChoiceType.Button) ?? PlayerChoiceInfo.Cancel;
	}
}
