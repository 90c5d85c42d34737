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
}
