using UnityEngine;

/// <summary>The name of the facture of the card just shown (bronze, silver, gold, hero); CardFacture.None hides it.</summary>
public class OpenBoosterCardFactureText : MonoBehaviour
{
	/// <summary>Id in the Interface sheet of the first facture's name; the others follow in the order of CardFacture.</summary>
	private const int FirstFactureTextId = 600;

	public TextMeshWrapper Text;

	public void Show(CardFacture facture)
	{
		Text.gameObject.SetActive(facture != CardFacture.None);
		if (facture != CardFacture.None)
		{
			Text.Text = LanguageManager.Instance.Text[Sheet.Interface, FirstFactureTextId + (int)facture];
		}
	}
}
