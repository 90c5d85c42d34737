using System.Collections.Generic;

/// <summary>
/// One slot of a player's side: the card lying in it (TopCard, -1 when empty), the cards pledged
/// under it (Cards) and the slot's own value; the pledge and the value add to the hit of a card
/// losing there.
/// </summary>
public class GameSlotData
{
	public SlotID Id;
	public int TopCard = -1;
	public List<int> Cards = new List<int>();
	public int Value;

	public GameSlotData(SlotID id)
	{
		Id = id;
	}

	/// <summary>The sum of the pledged cards' values.</summary>
	public int GetPledgeValue(GameData data)
	{
		int value = 0;
		for (int i = 0; i < Cards.Count; i++)
			value += data.GetCardDataForLocalId(Cards[i]).Value;
		return value;
	}

	public int GetPledgeValue(GameManager game)
	{
		return GetPledgeValue(game.Data);
	}
}
