using System.Collections.Generic;

/// <summary>
/// The cards that the configuration defines, by id. A card of the player is a clone of one of these.
/// </summary>
public static class CardsInterface
{
	private static readonly Dictionary<int, CardData> cards = new Dictionary<int, CardData>();

	/// <summary>Adds the card under id, or replaces the one the id had, so parsing the configuration again updates it.</summary>
	public static void AddCard(CardData card, int id)
	{
		cards[id] = card;
	}

	/// <summary>The card with this id; an unknown id throws KeyNotFoundException.</summary>
	public static CardData GetCardById(int id)
	{
		return cards[id];
	}

	public static Dictionary<int, CardData> GetAllCards()
	{
		return cards;
	}
}
