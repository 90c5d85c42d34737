/*
 * A list of awards given together (a tier, an offer, an event's prizes). ResolveRandomCards turns a
 * random-card award, or a card pick with no card picked, into a Card award of the cards drawn.
 */
using System.Collections.Generic;
using System.Linq;

public class AwardData
{
	public List<Award> Awards;

	public AwardData(Award[] awards)
	{
		Awards = new List<Award>(awards);
	}

	/// <summary>The awards with these ids, through AwardsInterface, in order.</summary>
	public AwardData(List<int> awardIds)
	{
		Awards = awardIds.Select(AwardsInterface.GetAwardById).ToList();
	}

	/// <summary>
	/// A Card award with the same iD and experience as award. A CardPick holds quantity, 0 and a card
	/// list id: quantity cards are drawn from that list. A RandomCard holds four values per entry
	/// (chance in percent, drop, minimum, rarity): each entry whose chance comes up gives one card of
	/// its rarity.
	/// </summary>
	public static Award ResolveRandomCards(Award award)
	{
		List<int> cardIds = new List<int>();
		if (award.Type == AwardType.CardPick)
		{
			List<int> list = CardsListsInterface.GetCardListByID(award.parameters[2]).cardsIds;
			for (int i = 0; i < award.parameters[0]; i++)
			{
				cardIds.Add(list[UnityEngine.Random.Range(0, list.Count)]);
			}
		}
		else
		{
			for (int i = 0; i + 3 < award.parameters.Count; i += 4)
			{
				if (UnityEngine.Random.Range(0, 100) < award.parameters[i])
				{
					CardRarity rarity = (CardRarity)award.parameters[i + 3];
					List<CardData> cards = CardsInterface.GetAllCards().Values.Where(c => c.Rarity == rarity).ToList();
					cardIds.Add(cards[UnityEngine.Random.Range(0, cards.Count)].Id);
				}
			}
		}
		Award result = new Award(AwardType.Card, cardIds);
		result.iD = award.iD;
		result.experince = award.experince;
		return result;
	}
}
