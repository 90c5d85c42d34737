/// <summary>
/// The card files that are fetched from the server: one manager, created at start.
/// </summary>
public static class CardRemoteFiles
{
	public static RemoteFilesManager Manager { get; private set; }

	public static void CreateManager()
	{
		Manager = new RemoteFilesManager();
	}
}
