using UnityEngine;

/// <summary>
/// The avatar bar in a row of the tavern's ranking: the fire behind the avatar and the level text, made as children
/// of the bar when the bar is made without them.
/// </summary>
public partial class AvatarPart
{
	private tk2dSprite avatarFire;
	private TextMeshWrapper levelText;

	public tk2dSprite AvatarFire
	{
		get { return avatarFire ?? (avatarFire = AddPart<tk2dSprite>("AvatarFire")); }
	}

	public TextMeshWrapper LevelText
	{
		get { return levelText ?? (levelText = AddPart<TextMeshWrapper>("LevelText")); }
	}

	private T AddPart<T>(string name) where T : Component
	{
		GameObject part = new GameObject(name);
		part.transform.parent = transform;
		part.transform.localPosition = Vector3.zero;
		return part.AddComponent<T>();
	}
}
