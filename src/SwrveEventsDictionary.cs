using System.Collections.Generic;

/// <summary>
/// The analytics events that the game posts to Swrve, each under its Swrve name.
/// </summary>
public static class SwrveEventsDictionary
{
	/// <summary>One named event; post sends it with the payload given, as key and value pairs.</summary>
	public class EVENT
	{
		public readonly string Name;

		public EVENT(string name)
		{
			Name = name;
		}

		public void post(params Tuple<string, string>[] payload)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach (Tuple<string, string> pair in payload)
			{
				values[pair.Item1] = pair.Item2;
			}
			SwrveComponent.Instance.SDK.NamedEvent(Name, values);
		}
	}

	public static readonly EVENT MONETIZATION_STORE_GOLD_DOUBLER_START_PURCHASE = new EVENT("monetization.store.gold_doubler.start_purchase");
	public static readonly EVENT MONETIZATION_STORE_GOLD_DOUBLER_COMPLETE_PURCHASE = new EVENT("monetization.store.gold_doubler.complete_purchase");
	public static readonly EVENT MONETIZATION_STORE_GOLD_DOUBLER_CANCEL_PURCHASE = new EVENT("monetization.store.gold_doubler.cancel_purchase");
	public static readonly EVENT MONETIZATION_STORE_GOLD_DOUBLER_PERM_START_PURCHASE = new EVENT("monetization.store.gold_doubler_perm.start_purchase");
	public static readonly EVENT MONETIZATION_STORE_GOLD_DOUBLER_PERM_COMPLETE_PURCHASE = new EVENT("monetization.store.gold_doubler_perm.complete_purchase");
	public static readonly EVENT MONETIZATION_STORE_GOLD_DOUBLER_PERM_CANCEL_PURCHASE = new EVENT("monetization.store.gold_doubler_perm.cancel_purchase");
	public static readonly EVENT MONETIZATION_STORE_GOLD_DOUBLER_CLAIM = new EVENT("monetization.store.gold_doubler.claim");
	public static readonly EVENT MONETIZATION_STORE_GOLD_DOUBLER_CLAIM_GOLD = new EVENT("monetization.store.gold_doubler.claim_gold");
	/// <summary>A store purchase that the server did not confirm; posted with product_type and product_name.</summary>
	public static readonly EVENT MONETIZATION_STORE_PURCHASE_VERIFICATION_FAILED = new EVENT("monetization.store.purchase_verification_failed");
	// Area E (card album): the forge.
	public static readonly EVENT CARD_COLLECTION_FORGE_MELT = new EVENT("card_collection.forge.melt");
	public static readonly EVENT CARD_COLLECTION_FORGE_FORGE_CARD = new EVENT("card_collection.forge.forge_card");
	public static readonly EVENT CARD_COLLECTION_FORGE_FORGE_HERO = new EVENT("card_collection.forge.forge_hero");
	public static readonly EVENT CARD_COLLECTION_FORGE_CLAIM = new EVENT("card_collection.forge.claim");
	/// <summary>The tavern's daily quests: a quest's "go", a claimed quest, a tier of the rewards track reached and claimed.</summary>
	public static readonly EVENT TAVERN_DAILY_QUESTS_GO_TO = new EVENT("tavern.daily_quests.go_to");
	public static readonly EVENT TAVERN_DAILY_QUESTS_TASK_CLAIMED = new EVENT("tavern.daily_quests.task_claimed");
	public static readonly EVENT TAVERN_DAILY_QUESTS_MILESTONE_REACHED = new EVENT("tavern.daily_quests.milestone_reached");
	public static readonly EVENT TAVERN_DAILY_QUESTS_MILESTONE_CLAIMED = new EVENT("tavern.daily_quests.milestone_claimed");
	/// <summary>A card picked for a reward tier of the daily quests.</summary>
	public static readonly EVENT TAVERN_CARD_PICKER_CHOOSE_CARD = new EVENT("tavern.card_picker.choose_card");

	public static readonly EVENT ARMORY_FACTIONS_ENSIGN_CANCEL = new EVENT("armory.factions.ensign_cancel");
	public static readonly EVENT SPECIAL_OFFER_DECLINE = new EVENT("monetization.special_offer.decline");
	public static readonly EVENT SPECIAL_OFFER_START_PURCHASE = new EVENT("monetization.special_offer.start_purchase");
	public static readonly EVENT SPECIAL_OFFER_COMPLETE_PURCHASE = new EVENT("monetization.special_offer.complete_purchase");
	public static readonly EVENT SPECIAL_OFFER_CANCEL_PURCHASE = new EVENT("monetization.special_offer.cancel_purchase");
	// Area H: the tutorial book.
	public static readonly EVENT FUF_PROLOGUE_0_START = new EVENT("fuf.prologue_0.start");
	public static readonly EVENT FUF_PROLOGUE_0_OPEN_BOOK = new EVENT("fuf.prologue_0.open_book");
}
