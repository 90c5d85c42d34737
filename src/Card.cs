using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A card on the screen: a quad whose front shows the card that Initialize gives, with its back as a child object
/// (BackObject). CardManager lends cards out (PopCard) and takes them back (PushCard).
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class Card : MonoBehaviour
{
	/// <summary>The width and height of a card's quad, in world units, for each CardSize.</summary>
	private static readonly Vector2[] sizes = { new Vector2(1.4f, 2f), new Vector2(2.8f, 4f) };

	public GameObject BackObject;
	/// <summary>Whether the card may be lent again while another screen shows the same card data.</summary>
	public bool CanBeShared = true;
	/// <summary>Whether the card keeps its front texture (TextureSprite) after Initialize.</summary>
	public bool RequireFrontTexture;
	/// <summary>The card's front: the texture and the part of it that the quad shows.</summary>
	public CardTextureSprite TextureSprite;

	private CardSize size;
	private bool top;

	public CardData Data { get; private set; }

	public float Width
	{
		get { return sizes[(int)size].x; }
	}

	public float Height
	{
		get { return sizes[(int)size].y; }
	}

	public bool Visible
	{
		get { return GetComponent<Renderer>().enabled; }
		set
		{
			GetComponent<Renderer>().enabled = value;
			BackObject.GetComponent<Renderer>().enabled = value;
		}
	}

	/// <summary>A card on top is drawn over the other objects of its camera.</summary>
	public bool Top
	{
		get { return top; }
		set
		{
			top = value;
			GetComponent<Renderer>().material.renderQueue = value ? 3500 : -1;
			BackObject.GetComponent<Renderer>().material.renderQueue = value ? 3499 : -1;
		}
	}

	void Awake()
	{
		if (BackObject == null)
		{
			BackObject = new GameObject("Back", typeof(MeshFilter), typeof(MeshRenderer));
			BackObject.transform.parent = transform;
			BackObject.transform.localPosition = new Vector3(0, 0, 0.01f);
		}
		SetCardSize(CardSize.Normal);
	}

	/// <summary>Sizes the quads of the front and the back.</summary>
	public void SetCardSize(CardSize cardSize)
	{
		size = cardSize;
		foreach (MeshFilter filter in new[] { GetComponent<MeshFilter>(), BackObject.GetComponent<MeshFilter>() })
		{
			Vector3 half = new Vector3(Width / 2, Height / 2, 0);
			filter.mesh.vertices = new[] { -half, new Vector3(half.x, -half.y, 0), new Vector3(-half.x, half.y, 0), half };
			filter.mesh.uv = new[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one };
			filter.mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
			filter.mesh.RecalculateBounds();
		}
	}

	/// <summary>
	/// Shows the card's data on its front: the card's image goes on the front's material, then onRender runs while the
	/// front is drawn (it may change what is drawn); the front is kept as TextureSprite when RequireFrontTexture.
	/// </summary>
	public void Initialize(CardData data, Action onRender = null)
	{
		Data = data;
		Material front = GetComponent<Renderer>().material;
		front.mainTexture = CardManager.Instance.ImageManager.GetSmallTexture(data.ImageId);
		if (onRender != null)
		{
			onRender();
		}
		TextureSprite = RequireFrontTexture ? new CardTextureSprite(front.mainTexture, GetComponent<MeshFilter>().mesh.uv) : null;
	}

	/// <summary>Fits the material's mask texture (its property of that name) to the part of the texture the card shows.</summary>
	public void AdjustMask(string property)
	{
		Vector2[] uv = GetComponent<MeshFilter>().mesh.uv;
		Vector2 min = new Vector2(uv.Min(p => p.x), uv.Min(p => p.y));
		Vector2 max = new Vector2(uv.Max(p => p.x), uv.Max(p => p.y));
		GetComponent<Renderer>().material.SetTextureOffset(property, min);
		GetComponent<Renderer>().material.SetTextureScale(property, max - min);
	}
}

/// <summary>A card's front: a texture and the texture coordinates of the card's quad on it.</summary>
public class CardTextureSprite
{
	public Texture Texture { get; private set; }
	public Vector2[] RectUV { get; private set; }

	public CardTextureSprite(Texture texture, Vector2[] rectUV)
	{
		Texture = texture;
		RectUV = rectUV;
	}
}
