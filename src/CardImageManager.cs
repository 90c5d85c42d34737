using UnityEngine;

/// <summary>
/// The card images of the first scene, small and big.
/// </summary>
public class CardImageManager : MonoBehaviour
{
	public ImageManager SmallImageManager = new ImageManager("card_small");
	public ImageManager BigImageManager = new ImageManager("card_big");
}
