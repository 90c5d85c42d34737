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

	// Area E (card album): counts for the forge's melt, and the album changes of forge, melt and decraft.
	/// <summary>How many cards of each id the list holds.</summary>
	public static Dictionary<int, int> CountAllCardsByID(List<CardData> cards)
	{
		Dictionary<int, int> counts = new Dictionary<int, int>();
		foreach (CardData card in cards)
		{
			counts[card.Id] = counts.SafeGet(card.Id) + 1;
		}
		return counts;
	}

	/// <summary>How many cards of each kind the list holds, under the first card of the kind (IsTheSameCardInCardsAlbum).</summary>
	public static Dictionary<CardData, int> CountAllCards(List<CardData> cards)
	{
		Dictionary<CardData, int> counts = new Dictionary<CardData, int>();
		foreach (CardData card in cards)
		{
			CardData key = new List<CardData>(counts.Keys).Find(taken => taken.IsTheSameCardInCardsAlbum(card)) ?? card;
			counts[key] = counts.SafeGet(key) + 1;
		}
		return counts;
	}

	/// <summary>The copies of the card (by id) that the player's decks use: as many as the deck that holds most.</summary>
	public static int CountCardsInDecks(User user, CardData card)
	{
		int count = 0;
		foreach (DeckData deck in user.Decks)
		{
			count = Math.Max(count, deck.Cards.FindAll(c => c.Id == card.Id).Count);
		}
		return count;
	}

	/// <summary>Whether the album, without the cards to remove, still holds the cards of a deck.</summary>
	public static bool CanDeckBeBuilded(List<CardData> album, List<CardData> cardsToRemove)
	{
		return album.Count - cardsToRemove.Count >= BalanceInterface.GetCurrentBalance().CardsCountInDeck;
	}

	/// <summary>
	/// Takes the card out of the album, and out of each deck that then holds more copies than the album; such a deck
	/// takes in its place a card of the album that it holds fewer copies of, so that it keeps its cards (CanDeckBeBuilded).
	/// </summary>
	public static void RemoveCardFromAlbum(User user, CardData card)
	{
		user.CardsAlbum.Remove(card);
		int left = user.CardsAlbum.FindAll(c => c.Id == card.Id).Count;
		foreach (DeckData deck in user.Decks)
		{
			if (deck.Cards.FindAll(c => c.Id == card.Id).Count > left)
			{
				deck.Cards.Remove(deck.Cards.Find(c => c.Id == card.Id));
				CardData spare = user.CardsAlbum.Find(a => user.CardsAlbum.FindAll(c => c.Id == a.Id).Count > deck.Cards.FindAll(c => c.Id == a.Id).Count);
				if (spare != null)
				{
					deck.Cards.Add(spare);
				}
			}
		}
	}

	/// <summary>A new card forged from the card: a copy of its kind as the card list defines it.</summary>
	public static CardData ForgeCard(CardData card, User user)
	{
		return CardsInterface.GetCardById(card.Id).Clone();
	}

	/// <summary>Takes the skills off the album's card (and the decks' copies of it); gives the changed card.</summary>
	public static CardData DefuseCard(User user, CardData card, Skill[] skills)
	{
		CardData defused = card.Clone();
		foreach (Skill skill in skills)
		{
			defused.RemoveSkill(skill.Id);
		}
		int index = user.CardsAlbum.IndexOf(card);
		if (index >= 0)
		{
			user.CardsAlbum[index] = defused;
		}
		foreach (DeckData deck in user.Decks)
		{
			index = deck.Cards.IndexOf(card);
			if (index >= 0)
			{
				deck.Cards[index] = defused;
			}
		}
		return defused;
	}
}
