/*
 * Holds a list of cards; Clone fills a new list with CardData.Clone copies so the copy shares no
 * CardData with the source.
 */
using System;
using System.Collections.Generic;

public class CardsCollection {
	public List<CardData> AllCards;

	public CardsCollection() {
		AllCards = new List<CardData>();
	}

	public CardsCollection Clone() {
		var copy = new CardsCollection();
		copy.AllCards = new List<CardData>(AllCards.Count);
		for (var i = 0; i < AllCards.Count; i++)
		{
			copy.AllCards.Add( AllCards[i].Clone() );
		}

		return copy;
	}
}
