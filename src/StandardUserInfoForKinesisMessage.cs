/*
 * Supplies the faction, level and mmr fields that the CardBalance message helpers merge into their
 * data, read from the current user.
 */
using SimpleJSON;

public class StandardUserInfoForKinesisMessage
{
	private const string KEY_FACTION = "faction";
	private const string KEY_LEVEL = "lvl";
	private const string KEY_MMR_LEVEL = "mmr";
	public StandardUserInfoForKinesisMessage ()
	{
	}

	public static JSONClass prepareUserInfo(){
		JSONClass data_user_info = new JSONClass ();


		
		data_user_info [KEY_FACTION] = new JSONData (translateFactionNameToInt(UserInterface.CurrentUser.Faction));
		data_user_info [KEY_LEVEL] = new JSONData (UserInterface.CurrentUser.Level);
		data_user_info [KEY_MMR_LEVEL] = new JSONData (UserInterface.CurrentUser.MMRPoints);

		return data_user_info;
	}

	/// <summary>
	/// Factions are sent as numbers: Enchanters 1, Rogues 2, Warriors 3 and None 0. Any other value
	/// gives -1, so a faction not listed here shows up as -1.
	/// </summary>
	private static int translateFactionNameToInt(CardFraction faction){
		switch (faction) {
		
		case CardFraction.Enchanters:
			return 1;
		case CardFraction.Rogues:
			return 2;
		case CardFraction.Warriors:
			return 3;
		case CardFraction.None:
			return 0;
		default:
			return -1;
		}
	}



}
