using UnityEngine;

/// <summary>
/// Shared component created at start by ApplicationInitializer from its prefab.
/// </summary>
public class PlayerBar : MonoBehaviour
{
	public static PlayerBar Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
