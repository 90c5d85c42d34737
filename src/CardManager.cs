using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lends out the cards that screens show and takes them back for reuse. It sits on the CardGraphicRepresentation
/// object that ApplicationInitializer creates; the cards it holds wait, inactive, under it.
/// </summary>
public class CardManager : MonoBehaviour
{
	public static CardManager Instance { get; private set; }

	private static readonly Color backColor = Color.white;
	private const string BackShader = "Unlit/Transparent";

	private readonly Stack<Card> pool = new Stack<Card>();

	private CardImageManager imageManager;

	/// <summary>The card images, small and big (the scene's CardImageManager, found once).</summary>
	public CardImageManager ImageManager
	{
		get
		{
			if (imageManager == null)
			{
				imageManager = FindObjectOfType<CardImageManager>();
			}
			return imageManager;
		}
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>A card to show, active and unparented, with its back as new.</summary>
	public Card PopCard()
	{
		Card card = pool.Count > 0 ? pool.Pop() : new GameObject("Card", typeof(Card)).GetComponent<Card>();
		card.transform.parent = null;
		card.gameObject.SetActive(true);
		return card;
	}

	/// <summary>
	/// Takes a card back: it waits, inactive, until PopCard lends it again. It goes back plain, without the album's
	/// touches (CardBehavior), which would answer a tap on it in the next screen that borrows it (the zoom).
	/// </summary>
	public void PushCard(Card card)
	{
		DestroyImmediate(card.GetComponent<CardBehavior>());
		card.transform.parent = transform;
		card.transform.localScale = Vector3.one;
		card.SetCardSize(CardSize.Normal);
		card.Top = false;
		card.Visible = true;
		card.CanBeShared = true;
		card.RequireFrontTexture = false;
		card.TextureSprite = null;
		ResetBackMaterial(card);
		card.gameObject.SetActive(false);
		pool.Push(card);
	}

	/// <summary>Puts the plain back material on the card's back, undoing shader and colour changes.</summary>
	public void ResetBackMaterial(Card card)
	{
		card.BackObject.GetComponent<Renderer>().material = new Material(Shader.Find(BackShader)) { color = backColor };
	}
}
