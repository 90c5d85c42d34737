using UnityEngine;

/// <summary>
/// The avatar images of the first scene, small and big.
/// </summary>
public class AvatarManager : MonoBehaviour
{
	public ImageManager SmallAvatarManager = new ImageManager("avatar_small");
	public ImageManager BigAvatarManager = new ImageManager("avatar_big");
}
