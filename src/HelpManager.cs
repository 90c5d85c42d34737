using UnityEngine;

/// <summary>
/// Shared component created at start by ApplicationInitializer from its prefab.
/// </summary>
public class HelpManager : MonoBehaviour
{
	public static HelpManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}
}
