using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The card images of the first scene, small and big.
/// </summary>
public class CardImageManager : MonoBehaviour
{
	public ImageManager SmallImageManager = new ImageManager("card_small");
	public ImageManager BigImageManager = new ImageManager("card_big");

	public Texture2D GetSmallTexture(string imageId)
	{
		return LoadTexture(SmallImageManager, imageId);
	}

	public Texture2D GetBigTexture(string imageId)
	{
		return LoadTexture(BigImageManager, imageId);
	}

	/// <summary>The image's downloaded file of that kind, as a texture named by the image id (blank when there is no file).</summary>
	private static Texture2D LoadTexture(ImageManager images, string imageId)
	{
		Texture2D texture = new Texture2D(2, 2) { name = imageId };
		string file = images.Images.FirstOrDefault(path => Path.GetFileNameWithoutExtension(path).EndsWith(imageId));
		if (file != null)
		{
			texture.LoadImage(File.ReadAllBytes(file));
		}
		return texture;
	}
}
