/// <summary>
/// Reports a game and the player's choices to Swrve.
/// </summary>
public class SwrveWrapper : GameComponent
{
	/// <summary>
	/// The faction as the analytics name it, the same words as in the property names of SwrveUserPreferences
	/// ("games_won_mages", "avatars_owned_factionless"...): None is "factionless", Enchanters "mages".
	/// </summary>
	public static string _translateFactionName(CardFraction faction)
	{
		switch (faction)
		{
		case CardFraction.Enchanters:
			return "mages";
		case CardFraction.Rogues:
			return "rogues";
		case CardFraction.Warriors:
			return "warriors";
		default:
			return "factionless";
		}
	}

	/// <summary>Reports a choice in the faction shop, with the faction the player was looking at.</summary>
	public static void sendFactionsChangeEvent(SwrveEventsDictionary.EVENT swrveEvent, CardFraction faction)
	{
		swrveEvent.post(new Tuple<string, string>("faction", _translateFactionName(faction)));
	}

	/// <summary>Reports a step of a special offer: its window declined, its purchase started, completed or cancelled.</summary>
	public static void sendSpecialOfferEvent(SwrveEventsDictionary.EVENT swrveEvent, SpecialOfferData offer)
	{
		swrveEvent.post(new Tuple<string, string>("offer_id", offer.Id.ToString()), new Tuple<string, string>("offer_name", offer.OfferName));
	}
}
