using System;
using System.Collections.Generic;

/// <summary>
/// Reads the tutorial missions of the configuration ("fufMissions") into the balance's FUF_Missions,
/// in order: each side's cards by the configuration's card ids, HP, who starts, whether the decks are shuffled, and the
/// opponent's nick text id, avatar and experience.
/// </summary>
public class FUFMissionsParser
{
	public void Parse(List<object> missions)
	{
		Balance balance = BalanceInterface.GetCurrentBalance();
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
			data.ShuffleCards = new bool[] { Convert.ToBoolean(shuffle[0]), Convert.ToBoolean(shuffle[1]) };
			data.OpponentNameID = Convert.ToInt32(mission["opponentNameId"]);
			data.OpponentAvatarID = Convert.ToInt32(mission["opponentAvatarId"]);
			data.OpponentExp = Convert.ToInt32(mission["opponentExp"]);
			data.AllowOpponentUsingSkills = Convert.ToBoolean(mission["allowOpponentUsingSkills"]);
			balance.FUF_Missions.Add(data);
		}
		balance.FUFMissionCount = balance.FUF_Missions.Count;
	}

	private CardData[] ParseCards(object ids)
	{
		List<CardData> cards = new List<CardData>();
		foreach (object id in (List<object>)ids)
			cards.Add(CardsInterface.GetCardById(Convert.ToInt32(id) + Balance.CardIDShift).Clone());
		return cards.ToArray();
	}
}
