using UnityEngine;

/// <summary>
/// Character voices, created at start by ApplicationInitializer; it shows its speakers with the card camera.
/// </summary>
public class Voice : MonoBehaviour
{
	public static Voice Instance { get; private set; }

	public Camera CardCamera;

	void Awake()
	{
		Instance = this;
	}
}
