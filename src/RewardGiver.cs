using System.Collections.Generic;

/// <summary>
/// Gives awards (a reward tier, an event's prizes, an offer) to the player of this device.
/// </summary>
public static class RewardGiver
{
	/// <summary>
	/// Adds each award to UserInterface.CurrentUser: a Gold award its first value in gold, a Shard award its value in
	/// shards (diamonds), a ShardAndGold award its shards then its gold, a Card award its cards, random cards and card
	/// picks the cards they are drawn into (Award.ChangeToCard), a GoldDoubler award a free gold doubler to claim, and
	/// every award its experience. Boosters and features are nothing the user holds, so they add their experience
	/// only. useIncomeCounter is the flag that PurchaseFlow.AddGold and AddDiamonds take, set for earned currency
	/// (quests, events) and not for a bought offer; it changes nothing here. synchronize stores the profile on the
	/// server afterwards, for callers that do not store it themselves.
	/// </summary>
	public static void AddAwardsToPlayerInfo(AwardData awards, bool useIncomeCounter, bool synchronize = false)
	{
		User user = UserInterface.CurrentUser;
		foreach (Award original in awards.Awards)
		{
			Award award = original.ChangeToCard();
			switch (award.Type)
			{
				case AwardType.Gold:
					user.Gold += award.parameters[0];
					break;
				case AwardType.Shard:
					user.Shards += award.parameters[0];
					break;
				case AwardType.ShardAndGold:
					user.Shards += award.parameters[0];
					user.Gold += award.parameters[1];
					break;
				case AwardType.Card:
					// Built either from cards or from card ids.
					List<CardData> cards = award.cards.Count > 0 ? award.cards : award.GetCardFromReward();
					foreach (CardData data in cards)
					{
						CardData card = data.Clone();
						card.Value = card.GetCardValue(user.Faction);
						user.AddCardToAlbum(card);
					}
					break;
				case AwardType.GoldDoubler:
					user.GoldDoublerCanClaim = true;
					break;
			}
			user.Experience += award.experince;
		}
		if (synchronize)
		{
			PlayerInfoSynchronizer.Synchronize(delegate() { });
		}
	}
}
