/// <summary>
/// Keeps the files that are fetched from the server; CardRemoteFiles creates it and AssetBundleSoundManager uses it.
/// </summary>
public class RemoteFilesManager
{
}
