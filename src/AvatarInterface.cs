using System.Collections.Generic;

/// <summary>
/// The avatars that the configuration defines.
/// </summary>
public static class AvatarInterface
{
	private static readonly List<AvatarData> avatars = new List<AvatarData>();

	/// <summary>
	/// Reads the configuration's "avatars": each entry is an "avatarId", its "fraction" (CardFraction's number) and
	/// whether it is the faction's "default" avatar. Reading them again replaces the avatars read before.
	/// </summary>
	public static void Load(List<object> entries)
	{
		avatars.Clear();
		foreach (Dictionary<string, object> entry in entries)
		{
			AvatarData avatar = new AvatarData();
			avatar.Id = int.Parse(entry["avatarId"].ToString());
			avatar.Faction = (CardFraction)int.Parse(entry["fraction"].ToString());
			avatar.IsDefault = entry.ContainsKey("default") && (bool)entry["default"];
			avatars.Add(avatar);
		}
	}

	public static List<AvatarData> GetAllAvatars()
	{
		return avatars;
	}
}
