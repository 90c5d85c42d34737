using System.Collections.Generic;

/// <summary>
/// One card list of the configuration: the cards that a card pick award lets the player choose or draws from.
/// </summary>
public class CardsListData
{
	/// <summary>The ids of the cards (CardsInterface's ids), in the configuration's order.</summary>
	public List<int> cardsIds = new List<int>();

	/// <summary>Orders the ids by the cards' rarity, then by their value (risk), both rising.</summary>
	public void SortByRarityAndRisk()
	{
		cardsIds.Sort((a, b) =>
		{
			CardData cardA = CardsInterface.GetCardById(a);
			CardData cardB = CardsInterface.GetCardById(b);
			int byRarity = cardA.Rarity.CompareTo(cardB.Rarity);
			return byRarity != 0 ? byRarity : cardA.Value.CompareTo(cardB.Value);
		});
	}

	/// <summary>The list's cards in order; with clone, copies the caller may change.</summary>
	public CardData[] GetCardsData(bool clone = true)
	{
		return cardsIds.ConvertAll(id => clone ? CardsInterface.GetCardById(id).Clone() : CardsInterface.GetCardById(id)).ToArray();
	}
}
