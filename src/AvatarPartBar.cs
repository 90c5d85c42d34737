using UnityEngine;

/// <summary>
/// The bar beside an avatar: two lines, each showing one kind of content of the user (the nick or
/// the virtual goods), with the divider between the currencies.
/// </summary>
public class AvatarPartBar : MonoBehaviour
{
	public enum ContentType
	{
		Nick,
		VirtualGoods
	}

	public ContentType Upper;
	public ContentType Lower;
	public TextMesh UpperText;
	public TextMesh LowerText;
	public GameObject CurrencyDivider;

	public static AvatarPartBar Create(Transform parent, Vector3 position, ContentType upper, ContentType lower, float textSize)
	{
		GameObject go = new GameObject("AvatarPartBar");
		go.transform.parent = parent;
		go.transform.localPosition = position;
		AvatarPartBar bar = go.AddComponent<AvatarPartBar>();
		bar.Upper = upper;
		bar.Lower = lower;
		bar.UpperText = GameGuiSlot.CreateText("Upper", go.transform, new Vector3(0f, 0.2f, 0f));
		bar.LowerText = GameGuiSlot.CreateText("Lower", go.transform, new Vector3(0f, -0.2f, 0f));
		bar.UpperText.characterSize = bar.LowerText.characterSize = textSize;
		bar.CurrencyDivider = new GameObject("CurrencyDivider");
		bar.CurrencyDivider.transform.parent = go.transform;
		bar.CurrencyDivider.transform.localPosition = new Vector3(0f, -0.2f, 0f);
		return bar;
	}

	public void SetUser(User user)
	{
		UpperText.text = Content(Upper, user);
		LowerText.text = Content(Lower, user);
	}

	private static string Content(ContentType type, User user)
	{
		if (user == null)
			return string.Empty;
		return type == ContentType.Nick ? user.Nick : user.Gold.ToString();
	}
}
