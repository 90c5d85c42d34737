using UnityEngine;

/// <summary>
/// The scene's background object. It becomes the instance when init runs (ApplicationInitializer does that once).
/// </summary>
public class BackgroundManager : MonoBehaviour
{
	public static BackgroundManager Instance { get; private set; }

	public Camera BackgroundCamera;

	public void init()
	{
		Instance = this;
	}
}
