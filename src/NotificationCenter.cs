using UnityEngine;

/// <summary>
/// Shared component created at start by ApplicationInitializer from its prefab.
/// </summary>
public class NotificationCenter : MonoBehaviour
{
	public static NotificationCenter Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
