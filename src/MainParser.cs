using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Reads the game's configuration. The configuration files live in persistent data under these names.
/// </summary>
public static class MainParser
{
	public const string ConfigurationFileName = "configuration.json";
	public const string ConfigurationEncryptedFileName = "configuration.enc";
	public const string ConfigurationMD5FileName = "configuration.md5";

	private const string MissionsKey = "missions";

	/// <summary>
	/// Reads the configuration in persistent data, or the one that ships in Resources when there is none, and hands
	/// its parts to their parsers.
	/// </summary>
	public static void Parse()
	{
		string path = Path.Combine(Application.persistentDataPath, ConfigurationFileName);
		string json = File.Exists(path)
			? File.ReadAllText(path)
			: Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(ConfigurationFileName)).text;

		var configuration = (Dictionary<string, object>)Json.Deserialize(json);
		new MissionsParser().Parse((List<object>)configuration[MissionsKey]);
	}
}
