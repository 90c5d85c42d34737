using UnityEngine;

/// <summary>
/// The core of the connection to the game server.
/// </summary>
public class SFSAPICoreInternal : MonoBehaviour
{
	private static SFSAPICoreInternal instance;

	/// <summary>
	/// Created with its own object on first use, and kept across scenes.
	/// </summary>
	public static SFSAPICoreInternal Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject host = new GameObject("SFSAPICoreInternal");
				DontDestroyOnLoad(host);
				instance = host.AddComponent<SFSAPICoreInternal>();
			}
			return instance;
		}
	}

	/// <summary>
	/// The part of the configuration key that the client holds. It stays hidden, as the other key parts do.
	/// </summary>
	public string KPart()
	{
		return "<AES_KEY_PART>";
	}
}
