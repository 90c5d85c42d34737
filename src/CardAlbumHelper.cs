using System;
using System.Collections.Generic;

/// <summary>
/// Counts and picks cards of the album, of a deck or of any card list.
/// </summary>
public static class CardAlbumHelper
{
	/// <summary>
	/// One card for each kind in cards, in the order of their first appearance: a card of the same id with as many
	/// skills as one already taken (CardData.IsTheSameCardInCardsAlbum) is left out. With a filter, only the cards
	/// it accepts are considered; null takes them all.
	/// </summary>
	public static List<CardData> GetUniqueCardList(List<CardData> cards, Predicate<CardData> filter = null)
	{
		List<CardData> unique = new List<CardData>();
		foreach (CardData card in cards)
		{
			if (filter != null && !filter(card))
			{
				continue;
			}
			if (!unique.Exists(taken => taken.IsTheSameCardInCardsAlbum(card)))
			{
				unique.Add(card);
			}
		}
		return unique;
	}

	/// <summary>The cards of the list that have this element, in their order.</summary>
	public static List<CardData> GetCardsByElement(CardElement element, List<CardData> cards)
	{
		return cards.FindAll(card => card.Element == element);
	}
}
