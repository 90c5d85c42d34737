using UnityEngine;

/// <summary>
/// The avatar bar in a row of the tavern's ranking: the fire behind the avatar and the level text, made as children
/// of the bar when the bar is made without them.
/// </summary>
public partial class AvatarPart
{
	private tk2dSprite avatarFire;
	[SerializeField]
	private TextMeshWrapper levelText;

	public tk2dSprite AvatarFire
	{
		get { return avatarFire ?? (avatarFire = AddPart<tk2dSprite>("AvatarFire")); }
	}

	public TextMeshWrapper LevelText
	{
		get { return levelText ?? (levelText = AddPart<TextMeshWrapper>("LevelText")); }
	}

	/// <summary>Shows the player on the bar: the nick in a match, the player's avatar, faction and level (none for no user).</summary>
	public void SetUser(User user)
	{
		User = user;
		if (NickText != null)
			NickText.text = user != null ? user.Nick : string.Empty;
		if (user == null)
			return;
		AvatarID = user.AvatarID;
		Faction = user.Faction;
		LevelText.Text = user.Level.ToString();
	}

	private T AddPart<T>(string name) where T : Component
	{
		GameObject part = new GameObject(name);
		part.transform.parent = transform;
		part.transform.localPosition = Vector3.zero;
		return part.AddComponent<T>();
	}
}
