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

	public TextMesh AvatarImage;
	public TextMesh LevelText;
	public TextMesh HealthValueText;
	public GameObject HealthBackground;
	public GameObject RightBar;

	/// <summary>Makes an avatar bar under parent at the position.</summary>
	public static AvatarPart CreateAvatarPart(string name, Transform parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = position;
		AvatarPart avatar = go.AddComponent<AvatarPart>();
		avatar.AvatarImage = GameGuiSlot.CreateText("Nick", go.transform, Vector3.zero);
		avatar.LevelText = GameGuiSlot.CreateText("Level", go.transform, new Vector3(0f, -0.5f, 0f));
		avatar.HealthBackground = new GameObject("HealthBackground");
		avatar.HealthBackground.transform.parent = go.transform;
		avatar.HealthBackground.transform.localPosition = new Vector3(1.5f, 0f, 0f);
		avatar.HealthValueText = GameGuiSlot.CreateText("Health", go.transform, new Vector3(1.5f, 0f, 0f));
		avatar.RightBar = new GameObject("RightBar");
		avatar.RightBar.transform.parent = go.transform;
		avatar.RightBar.transform.localPosition = new Vector3(3f, 0f, 0f);
		return avatar;
	}

	/// <summary>Shows the user's nick and level.</summary>
	public void SetUser(User user)
	{
		AvatarImage.text = user != null ? user.Nick : string.Empty;
		LevelText.text = user != null ? user.Experience.ToString() : string.Empty;
	}

	public void SetHealth(int hp)
	{
		HealthValueText.text = hp.ToString();
	}
}
