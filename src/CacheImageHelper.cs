using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prepares the materials of card images before a screen shows the cards, so that they appear with their images.
/// </summary>
public static class CacheImageHelper
{
	private static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

	/// <summary>Caches a material with the image of each card, then calls onFinish.</summary>
	public static void CardsToCachedMaterials(CardData[] cards, ActionDelegate onFinish)
	{
		foreach (CardData card in cards)
		{
			if (card.ImageId != null && !materials.ContainsKey(card.ImageId))
			{
				Material material = new Material(Shader.Find("Tequila/VertexColorize"));
				material.mainTexture = Resources.Load<Texture>(card.ImageId);
				materials[card.ImageId] = material;
			}
		}
		if (onFinish != null)
		{
			onFinish();
		}
	}
}
