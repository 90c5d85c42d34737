/*
 * Parse empties the current balance's FUF_Missions, then builds one FUF_Data for each
 * configuration entry in list order, appends it, and finally records the count. Keys read with the
 * indexer are required and throw KeyNotFoundException when missing. Optional keys go through
 * ContainsKey or FUF_Parameters.GetParameter with a default. Trigger, condition and action
 * parameters pass through ParseParameters so their numbers arrive as int or float. Cards are
 * resolved through CardsInterface.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Reads the tutorial missions of the configuration ("fufMissions") into the balance's FUF_Missions,
/// in order: each side's cards by the configuration's card ids, HP, who starts, whether the decks are shuffled, and the
/// opponent's nick text id, avatar and experience; the optional parts: "actions" (each a "trigger" GameTriggerType
/// number with its "triggerParams", its "conditions" and "actions", each a "type" number with its "params"), the
/// initial state ("setInitialState", "initAction", "initActionDelay", "turnNumber", "roundNumber", "activePlayer",
/// "multiplierValue", "multiplierPosition", "playerStack", "opponentStack", "initialCardPositions" of
/// {"player", "card", "slot"}) and "toDisable" (the FUF_DisableElements fields by name).
/// </summary>
public class FUFMissionsParser
{
	public void Parse(List<object> missions)
	{
		Balance balance = BalanceInterface.GetCurrentBalance();
		// Clearing first makes a second Parse replace the missions instead of appending to them.
		balance.FUF_Missions.Clear();
		foreach (object entry in missions)
		{
			Dictionary<string, object> mission = (Dictionary<string, object>)entry;
			FUF_Data data = new FUF_Data();
			data.PlayerCards = ParseCards(mission["playerCards"]);
			data.OpponentCards = ParseCards(mission["opponentCards"]);
			data.PlayerHP = Convert.ToInt32(mission["playerHp"]);
			data.OpponentHP = Convert.ToInt32(mission["opponentHp"]);
			data.Order = (PlayerOrder)Convert.ToInt32(mission["order"]);
			List<object> shuffle = (List<object>)mission["shuffleCards"];
			// Only the first two entries are read, in order: a list with fewer throws, and any
			// extra entries are ignored.
			data.ShuffleCards = new bool[] { Convert.ToBoolean(shuffle[0]), Convert.ToBoolean(shuffle[1]) };
			data.OpponentNameID = Convert.ToInt32(mission["opponentNameId"]);
			data.OpponentAvatarID = Convert.ToInt32(mission["opponentAvatarId"]);
			data.OpponentExp = Convert.ToInt32(mission["opponentExp"]);
			data.AllowOpponentUsingSkills = Convert.ToBoolean(mission["allowOpponentUsingSkills"]);
			ParseInitialState(mission, data);
			// Without "toDisable" the flags keep whatever FUF_Data starts with; with it, each flag
			// it omits becomes false.
			if (mission.ContainsKey("toDisable"))
			{
				Dictionary<string, object> toDisable = (Dictionary<string, object>)mission["toDisable"];
				data.ToDisable.DisableSlotValues = FUF_Parameters.GetParameter<bool>(toDisable, "slotValues", false);
				data.ToDisable.DisableAvatarsHP = FUF_Parameters.GetParameter<bool>(toDisable, "avatarsHp", false);
				data.ToDisable.DisableSkillsActivations = FUF_Parameters.GetParameter<bool>(toDisable, "skillsActivations", false);
				data.ToDisable.DisableStacks = FUF_Parameters.GetParameter<bool>(toDisable, "stacks", false);
				data.ToDisable.HideMultiplierOnBegin = FUF_Parameters.GetParameter<bool>(toDisable, "hideMultiplierOnBegin", false);
			}
			if (mission.ContainsKey("actions"))
			{
				foreach (Dictionary<string, object> action in (List<object>)mission["actions"])
				{
					List<object> conditionsAndActions = new List<object>();
					// "conditions" may be missing and defaults to an empty list, while "actions"
					// is required. Conditions are added before actions, so AddAction receives one
					// array: all conditions first, then all actions, each in configuration order.
					foreach (Dictionary<string, object> condition in FUF_Parameters.GetParameter<List<object>>(action, "conditions", new List<object>()))
						conditionsAndActions.Add(new GameCondition { Type = (GameConditionType)Convert.ToInt32(condition["type"]), Parameters = ParseParameters(condition) });
					foreach (Dictionary<string, object> gameAction in (List<object>)action["actions"])
						conditionsAndActions.Add(new GameAction((GameActionType)Convert.ToInt32(gameAction["type"]), ParseParameters(gameAction)));
					// The trigger's parameters sit under "triggerParams", not "params".
					data.AddAction(new GameTrigger((GameTriggerType)Convert.ToInt32(action["trigger"]), ParseParameters(action, "triggerParams")), conditionsAndActions.ToArray());
				}
			}
			balance.FUF_Missions.Add(data);
		}
		// Set after the loop, so it equals the number of entries just parsed.
		balance.FUFMissionCount = balance.FUF_Missions.Count;
	}

	private void ParseInitialState(Dictionary<string, object> mission, FUF_Data data)
	{
		data.SetInitialState = FUF_Parameters.GetParameter<bool>(mission, "setInitialState", false);
		// A number here becomes the enum through Enum.ToObject inside GetParameter.
		data.InitAction = FUF_Parameters.GetParameter<FUF_InitAction>(mission, "initAction", FUF_InitAction.PLAYER_PUT_CARD);
		data.InitActionDelay = FUF_Parameters.GetParameter<float>(mission, "initActionDelay", 0f);
		data.TurnNumber = FUF_Parameters.GetParameter<int>(mission, "turnNumber", 0);
		data.RoundNumber = FUF_Parameters.GetParameter<int>(mission, "roundNumber", 0);
		// These three default to the value the new FUF_Data already holds, so an absent key keeps
		// it. Turn and round number instead fall back to 0.
		data.ActivePlayer = FUF_Parameters.GetParameter<int>(mission, "activePlayer", data.ActivePlayer);
		data.MultiplierValue = FUF_Parameters.GetParameter<int>(mission, "multiplierValue", data.MultiplierValue);
		data.MultiplierPosition = FUF_Parameters.GetParameter<SlotID>(mission, "multiplierPosition", data.MultiplierPosition);
		// The stacks are replaced only when the key exists.
		if (mission.ContainsKey("playerStack"))
			data.PlayerStack = ((List<object>)mission["playerStack"]).ConvertAll(Convert.ToInt32).ToArray();
		if (mission.ContainsKey("opponentStack"))
			data.OpponentStack = ((List<object>)mission["opponentStack"]).ConvertAll(Convert.ToInt32).ToArray();
		foreach (Dictionary<string, object> position in FUF_Parameters.GetParameter<List<object>>(mission, "initialCardPositions", new List<object>()))
			data.InitialCardPositions.Add(new FUF_CardPosition(Convert.ToInt32(position["player"]), Convert.ToInt32(position["card"]), (SlotID)Convert.ToInt32(position["slot"])));
	}

	/// <summary>The named parameters of an entry; whole numbers as int (the invokers unbox them so), others as float.</summary>
	private Dictionary<string, object> ParseParameters(Dictionary<string, object> entry, string key = "params")
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		foreach (KeyValuePair<string, object> parameter in FUF_Parameters.GetParameter<Dictionary<string, object>>(entry, key, new Dictionary<string, object>()))
			parameters[parameter.Key] = parameter.Value is long ? Convert.ToInt32(parameter.Value) : parameter.Value is double ? Convert.ToSingle(parameter.Value) : parameter.Value;
		return parameters;
	}

	private CardData[] ParseCards(object ids)
	{
		List<CardData> cards = new List<CardData>();
		foreach (object id in (List<object>)ids)
			cards.Add(CardsInterface.GetCardById(Convert.ToInt32(id) + Balance.CardIDShift).Clone());
		return cards.ToArray();
	}
}
