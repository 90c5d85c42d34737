using UnityEngine;

/// <summary>
/// The avatar bar of a player: avatar, level and the bar beside it; in a match also the player's HP
/// (HealthValueText over HealthBackground) and, on RightBar, the buttons of the player's skills.
/// </summary>
public class AvatarPart : MonoBehaviour
{
	/// <summary>
	/// The avatar bar of the current user in the menus; null while the menus have none.
	/// </summary>
	public static AvatarPart MainAvatar;

	/// <summary>
	/// Badge shown on the bar while the gold doubler is running, timed or permanent.
	/// </summary>
	public GameObject GoldDoublerIcon;

	/// <summary>
	/// Shows the current user's gold doubler state on the bar.
	/// </summary>
	public void SetGoldDoublerStatus()
	{
		GoldDoublerIcon.SetActive(GoldDoublerItem.GoldDoublerActive);
	}

	public TextMesh AvatarFire;
	public TextMesh AvatarImage;
	public TextMesh LevelText;
	public AvatarPartBar Bar;
	public TextMesh HealthValueText;
	public GameObject HealthBackground;
	public GameObject RightBar;

	/// <summary>
	/// Makes an avatar bar: the avatar, the level and beside them the bar showing upper and lower
	/// content (the nick, the virtual goods). With bigTexts the texts are larger; height is the bar's
	/// height in world units. The HP and the right bar are shown in a match only.
	/// </summary>
	public static AvatarPart CreateAvatarPart(bool withButton, bool bigTexts, float height, bool withGoldDoubler, AvatarPartBar.ContentType upper, AvatarPartBar.ContentType lower)
	{
		GameObject go = new GameObject("AvatarPart");
		AvatarPart avatar = go.AddComponent<AvatarPart>();
		float textSize = bigTexts ? 0.15f : 0.1f;
		avatar.AvatarFire = GameGuiSlot.CreateText("AvatarFire", go.transform, Vector3.zero);
		avatar.AvatarImage = GameGuiSlot.CreateText("AvatarImage", go.transform, Vector3.zero);
		avatar.LevelText = GameGuiSlot.CreateText("Level", go.transform, new Vector3(0f, -0.4f * height, 0f));
		avatar.LevelText.characterSize = textSize;
		avatar.Bar = AvatarPartBar.Create(go.transform, new Vector3(height, 0f, 0f), upper, lower, textSize);
		avatar.HealthBackground = new GameObject("HealthBackground");
		avatar.HealthBackground.transform.parent = go.transform;
		avatar.HealthBackground.transform.localPosition = new Vector3(-height, 0f, 0f);
		avatar.HealthValueText = GameGuiSlot.CreateText("Health", go.transform, new Vector3(-height, 0f, 0f));
		avatar.RightBar = new GameObject("RightBar");
		avatar.RightBar.transform.parent = go.transform;
		avatar.RightBar.transform.localPosition = new Vector3(3f * height, 0f, 0f);
		if (withGoldDoubler)
		{
			avatar.GoldDoublerIcon = new GameObject("GoldDoublerIcon");
			avatar.GoldDoublerIcon.transform.parent = go.transform;
			avatar.SetGoldDoublerStatus();
		}
		return avatar;
	}

	/// <summary>The width of the whole bar in world units; setting it scales the bar.</summary>
	public float Width
	{
		get { return 4f * transform.localScale.x; }
		set { transform.localScale = Vector3.one * (value / 4f); }
	}

	/// <summary>Shows the user's nick, level and goods.</summary>
	public void SetUser(User user)
	{
		AvatarImage.text = user != null ? user.AvatarID.ToString() : string.Empty;
		LevelText.text = user != null ? user.Experience.ToString() : string.Empty;
		Bar.SetUser(user);
	}

	public void SetHealth(int hp)
	{
		HealthValueText.text = hp.ToString();
	}
}
