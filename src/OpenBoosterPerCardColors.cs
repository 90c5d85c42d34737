using UnityEngine;

/// <summary>The colour that a card's back shines with as it is shown, by the card's facture.</summary>
public class OpenBoosterPerCardColors : MonoBehaviour
{
	public Color Paper = Color.white;
	public Color Bronze = new Color(0.8f, 0.5f, 0.2f, 1f);
	public Color Silver = new Color(0.75f, 0.75f, 0.8f, 1f);
	public Color Gold = new Color(1f, 0.84f, 0f, 1f);
	public Color Hero = new Color(0.6f, 0.2f, 0.8f, 1f);

	public Color GetColor(CardFacture facture)
	{
		switch (facture)
		{
		case CardFacture.Bronze:
			return Bronze;
		case CardFacture.Silver:
			return Silver;
		case CardFacture.Gold:
			return Gold;
		case CardFacture.Hero:
			return Hero;
		default:
			return Paper;
		}
	}
}
