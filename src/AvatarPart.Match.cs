using UnityEngine;

/// <summary>
/// The avatar bar in a match: the player's level left of the nick, the nick and HP (HealthValueText over HealthBackground) and,
/// on RightBar, the buttons of the player's skills; Width sizes the whole bar.
/// </summary>
public partial class AvatarPart
{
	public TextMesh NickText;
	public TextMesh HealthValueText;
	public GameObject HealthBackground;
	public GameObject RightBar;

	/// <summary>The bar's width in world units at scale 1.</summary>
	public const float BaseWidth = 4f;

	/// <summary>The width of the whole bar in world units; setting it scales the bar.</summary>
	public float Width
	{
		get { return BaseWidth * transform.localScale.x; }
		set { transform.localScale = Vector3.one * (value / BaseWidth); }
	}

	/// <summary>Adds the level, the nick, the HP and the right bar that a match shows.</summary>
	public void CreateMatchParts()
	{
		NickText = GameGuiSlot.CreateText("Nick", transform, Vector3.zero);
		// At the character size of the city avatar's nick, a nick fits between the level and the HP.
		NickText.characterSize = 0.4f;
		levelText = GameGuiSlot.CreateText("LevelText", transform, new Vector3(-2f, 0f, 0f)).gameObject.AddComponent<TextMeshWrapper>();
		HealthBackground = new GameObject("HealthBackground");
		HealthBackground.transform.parent = transform;
		HealthBackground.transform.localPosition = new Vector3(2f, 0f, 0f);
		HealthValueText = GameGuiSlot.CreateText("Health", transform, new Vector3(2f, 0f, 0f));
		RightBar = new GameObject("RightBar");
		RightBar.transform.parent = transform;
		RightBar.transform.localPosition = new Vector3(3f, 0f, 0f);
	}

	public void SetHealth(int hp)
	{
		HealthValueText.text = hp.ToString();
	}
}
