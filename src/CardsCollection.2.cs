/*
 * Wraps the list of all cards; Clone builds a list of equal capacity filled with a CardData.Clone
 * copy of each card.
 */
using System.Collections.Generic;

public class CardsCollection
{
    public List<CardData> AllCards;

    public CardsCollection()
    {
        AllCards = new List<CardData>();
    }

    public CardsCollection Clone()
    {
        var clone = new CardsCollection();
        clone.AllCards = new List<CardData>(AllCards.Count);
        for (int i = 0; i < AllCards.Count; ++i) {
            clone.AllCards.Add(AllCards[i].Clone());
        }
        return clone;
    }
}
