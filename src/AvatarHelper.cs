using System.Collections.Generic;

/// <summary>
/// Picks avatars of AvatarInterface for a faction.
/// </summary>
public static class AvatarHelper
{
	/// <summary>
	/// The avatars of this faction that the shop sells, that is all but the faction's default one; with onlyOwned,
	/// only those among the current user's OwnedAvatars. CardFraction.None gives the factionless ones.
	/// </summary>
	public static List<AvatarData> GetShopAvatarsByFaction(CardFraction faction, bool onlyOwned)
	{
		return AvatarInterface.GetAllAvatars().FindAll(avatar => avatar.Faction == faction && !avatar.IsDefault
			&& (!onlyOwned || UserInterface.CurrentUser.OwnedAvatars.Contains(avatar.Id)));
	}

	/// <summary>The id of the faction's default avatar, which every player owns, or -1 when it has none.</summary>
	public static int GetDefaultAvatarIdForFaction(CardFraction faction)
	{
		AvatarData avatar = AvatarInterface.GetAllAvatars().Find(a => a.Faction == faction && a.IsDefault);
		return avatar != null ? avatar.Id : -1;
	}
}
