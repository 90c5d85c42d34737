/// <summary>
/// Reads the game's configuration. The configuration files live in persistent data under these names.
/// </summary>
public static class MainParser
{
	public const string ConfigurationFileName = "configuration.json";
	public const string ConfigurationEncryptedFileName = "configuration.enc";
	public const string ConfigurationMD5FileName = "configuration.md5";
}
