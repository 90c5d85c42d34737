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
}
