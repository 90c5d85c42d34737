using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the face of a card: its image and its name. A screen that shows a card big sets the name mode and the
/// image while the card is drawn (Card.Initialize's callback).
/// </summary>
public class CardRenderer : MonoBehaviour
{
	/// <summary>How a name too long for the card fits: made smaller, or wrapped on two lines.</summary>
	public enum NameTextWrapMode
	{
		Wrap,
		Resize
	}

	/// <summary>The longest name that fits the card at full size; a longer one is made smaller (Resize).</summary>
	private const int NameLength = 16;

	private static CardRenderer instance;

	public ImageObject ImageObject;

	public TextMeshWrapper NameText;

	public NameTextWrapMode NameTextMode;

	public static CardRenderer Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("CardRenderer").AddComponent<CardRenderer>();
				instance.ImageObject = new GameObject("Image", typeof(MeshRenderer)).AddComponent<ImageObject>();
				instance.ImageObject.transform.parent = instance.transform;
				instance.NameText = new GameObject("Name", typeof(MeshRenderer)).AddComponent<TextMeshWrapper>();
				instance.NameText.transform.parent = instance.transform;
			}
			return instance;
		}
	}

	/// <summary>The skills that a card shows on its face, in their order.</summary>
	public static List<Skill> GetSkillsToShow(CardData card)
	{
		return new List<Skill>(card.Skills);
	}

	/// <summary>
	/// Sets the face up for the card: its small image on ImageObject (a screen may swap in the big one) and its name,
	/// wrapped or made smaller as NameTextMode says when it is long.
	/// </summary>
	public void SetName(CardData card)
	{
		ImageObject.GetComponent<Renderer>().material.mainTexture = CardManager.Instance.ImageManager.GetSmallTexture(card.ImageId);
		string name = card.Name;
		if (name.Length > NameLength && NameTextMode == NameTextWrapMode.Wrap)
		{
			int space = name.LastIndexOf(' ', NameLength);
			name = space > 0 ? name.Substring(0, space) + "\n" + name.Substring(space + 1) : name;
		}
		NameText.Text = name;
		NameText.transform.localScale = Vector3.one * (NameTextMode == NameTextWrapMode.Resize && name.Length > NameLength ? (float)NameLength / name.Length : 1f);
	}
}
