/*
 * Holds one reward as a type plus a list of integers whose meaning depends on that type. Gold
 * stores amount, drop and minimum, a shard award stores one amount, and random cards store four
 * integers per entry. Static test factories build random awards with UnityEngine.Random. Clone
 * deep-copies an award, GetCardFromReward looks card ids up through CardsInterface, and
 * ChangeToCard rewrites random and picked awards into Card awards, handing random ones to
 * AwardData.ResolveRandomCards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Award{

    public int iD;
    public AwardType Type;          //The type of the award
    public List<int> parameters = new List<int>();        //The list of params of the award, their meaning depends on the type
    public int experince;
    /// <summary>
    /// Filled only by the List&lt;CardData&gt; constructor; Card awards built from ids leave it
    /// empty and keep the ids in parameters.
    /// </summary>
    public List<CardData> cards = new List<CardData>();

    //Award Params for each type
    public Award()
    {
        this.Type = AwardType.NULL;
    }
	public Award(int Gold, int GoldDrop, int GoldMin)
	{
		this.Type = AwardType.Gold;
		this.parameters.Add(Gold);
        this.parameters.Add(GoldDrop);
        this.parameters.Add(GoldMin);
	}

    public Award(AwardType type)
    {
        this.Type = type;
    }

    public Award(int Shard)
    {
        this.Type = AwardType.Shard;
        this.parameters.Add(Shard);
    }

    public Award(AwardType type, List<int> info)
    {
        this.Type = type;
        this.parameters.AddRange(info);
    }

    public Award(AwardType type, int value)
    {
        this.Type = type;
        this.parameters.Add(value);
    }

    public Award(List<AwardRandomCard> randomCards)
    {
        this.Type = AwardType.RandomCard;
        for(int i = 0; i < randomCards.Count; i ++)
        {
            // Each entry appends four values in fixed order, so two entries give eight integers.
            this.parameters.Add(randomCards[i].Probability);        //Each card has: Probability
            this.parameters.Add(randomCards[i].ProbabilityDrop);
            this.parameters.Add(randomCards[i].ProbabilityMin);
            this.parameters.Add(randomCards[i].Rarity);             //Rarity of the cards
        }
    }

    public Award(List<CardData> cards)
    {
        this.Type = AwardType.Card;
        // Stores the caller's list itself, so later changes to that list show up in this award.
        this.cards = cards;
    }

    // next are for debuging
    public static Award CardTest()
    {
        // single CARD type award.
        int cardId = UnityEngine.Random.Range(0, CardsInterface.GetAllCards().Count);

        // The integer Random.Range excludes its maximum, so the count is 1 to 3.
        int cardCount = UnityEngine.Random.Range(1, 4);
        List<int> testParams = new List<int>();

        for(int i = 0; i < cardCount; i ++)
        {
            // The same id is repeated, giving 1 to 3 copies of one card.
            testParams.Add(cardId);
        }
        return new Award(AwardType.Card, testParams);
    }

    public static Award RandomCardTest()
    {
        // Random CARD type award.
        int cardId = UnityEngine.Random.Range(0, CardsInterface.GetAllCards().Count);

        int cardCount = UnityEngine.Random.Range(1, 4);
        List<AwardRandomCard> testParams = new List<AwardRandomCard>();

        for (int i = 0; i < cardCount; i++)
        {
            testParams.Add(AwardRandomCard.CreateTestRandomCard());
        }
        return new Award(testParams);
    }

    public static Award BoosterTest()
    {
        int cardCount = UnityEngine.Random.Range(1, 4);

        int boosterId = 5;//Testing Booster

        List<int> testParams = new List<int>();

        for (int i = 0; i < cardCount; i++)
        {
            testParams.Add(boosterId);
        }
        return new Award(AwardType.Booster, testParams);
    }

    public static Award GoldTest()
    {

        int gold = UnityEngine.Random.Range(1, 4);

        // With gold = 2, drop is 200 and minimum is 500 alongside 500 gold.
        return new Award(500, gold*100, gold*250);
    }

    public static Award GoldDoublerTest()
    {
        return new Award(AwardType.GoldDoubler);
    }
    public static Award ShardTest()
    {
        int shardAmount = UnityEngine.Random.Range(1, 23);

        // 1 to 22 multiplied by 500 gives 500 to 11000 shards.
        return new Award(shardAmount*500);
    }

    #region auxFunc

    public Award Clone()
    {
        Award award = new Award();

        award.iD = this.iD;
        award.Type = this.Type;
        // A fresh list keeps the copy's parameters independent, and each card below is cloned one
        // by one.
        award.parameters = new List<int>();
        award.experince = this.experince;

        foreach(int param in this.parameters)
        {
            award.parameters.Add(param);
        }

        for(int i = 0; i < this.cards.Count; i ++)
        {
            award.cards.Add(this.cards[i].Clone());
        }
        
        return award;
    }

    #endregion

    public List<CardData> GetCardFromReward()
    {
        List<CardData> cards = new List<CardData>();
        // Card awards read card ids from parameters, one card per entry. CardPick uses only the id
        // at index 2, and any other type returns an empty list.
        if (this.Type == AwardType.Card)
        {
            for(int i = 0; i < this.parameters.Count; i ++)
            {
                cards.Add(CardsInterface.GetCardById(this.parameters[i]));
            }
        }else if(this.Type == AwardType.CardPick)
        {
            if(this.parameters.Count > 2)
            {
                cards.Add(CardsInterface.GetCardById(this.parameters[2]));
            }
        }

        return cards;
    }

    #region composition

    public Award ChangeToCard()
    {
        if(this.Type == AwardType.RandomCard)
        {
            return AwardData.ResolveRandomCards(this);
        }
        else if(this.Type == AwardType.CardPick)
        {

            // A pick without a card id is rewritten in place before being resolved as random: [3,
            // 7] becomes [3, 0, 7].
            if (this.parameters.Count < 3)
            {
                this.parameters.Add(this.parameters[1]);
                this.parameters[1] = 0;
                return AwardData.ResolveRandomCards(this);
            }

            // For example [2, x, 15] becomes [15, 15]. This instance is mutated and returned
            // rather than copied.
            int quantity = this.parameters[0];
            int cardId = this.parameters[2];

            this.parameters = new List<int>();

            for(int i = 0; i < quantity; i ++)
            {
                this.parameters.Add(cardId);
            }

            this.Type = AwardType.Card;
            return this;
        }
        // Every other type is returned unchanged.
        return this;
    }
    #endregion
}
