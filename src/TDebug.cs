using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class TDebug : MonoBehaviour
{
	/// <summary>
	/// Log is marked to compile only under TELRALIX_LOGS. Without that symbol, call sites and their
	/// argument expressions are removed.
	/// </summary>
	[Conditional("TELRALIX_LOGS")] public static void Log(System.Object log) { }
	public static void LogError(System.Object log) { Debug.LogError(log); }
	public static void LogWarning(System.Object log) { Debug.LogWarning(log); }
	/// <summary>
	/// Compiled only when TELRALIX_LOGS_INFO is defined. LogError and LogWarning have no condition
	/// and are always kept.
	/// </summary>
	[Conditional("TELRALIX_LOGS_INFO")] public static void LogInfo(System.Object log) { Debug.Log(log); }
	[Conditional("TELRALIX_LOGS_TRACE")] public static void LogTrace(System.Object log) { Debug.Log(log); }

	/// <summary>
	/// Opens and closes the file on each call and adds one line per call. The file is created if it
	/// is missing.
	/// </summary>
	public static void AppendLogToFile(string path, string text)
	{
		if (!File.Exists(path))
		{
			using (StreamWriter sw = File.CreateText(path))
			{
				sw.WriteLine(text);
			}
		}
		else
		{
			using (StreamWriter sw = File.AppendText(path))
			{
				sw.WriteLine(text);
			}
		}
	}
}
