/// <summary>
/// Sounds kept in asset bundles and remote files.
/// </summary>
public class AssetBundleSoundManager
{
	private static AssetBundleSoundManager instance;

	public static AssetBundleSoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AssetBundleSoundManager();
			}
			return instance;
		}
	}

	public RemoteFilesManager RemoteManager { get; set; }

	/// <summary>The names of the sounds that the bundles hold.</summary>
	public System.Collections.Generic.List<string> Sounds = new System.Collections.Generic.List<string>();

	/// <summary>A copy of the sound names, for the caller to take apart.</summary>
	public System.Collections.Generic.List<string> GetAllSoundList()
	{
		return new System.Collections.Generic.List<string>(Sounds);
	}
}
