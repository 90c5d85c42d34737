/*
 * Holds build settings in static fields, filled either from custom command-line arguments or from
 * a key=value text resource named build_config. Every public getter lazily loads that resource on
 * first use if nothing has been parsed yet. Setup picks the source, then Validate logs each value
 * and throws when a required one is missing. SaveToFile writes the current values in the same
 * key=value format to Assets/Resources/build_config.txt, the resource ReadFromFile loads, so the
 * two round-trip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class BuildConfig : MonoBehaviour
{
	/// <summary>
	/// Set at the end of ReadFromFile and of ReadFromCommandLine.
	/// </summary>
	private static bool parsed = false;
    private static string assetResolution;
    private static string outputPath;
    /// <summary>
    /// Starts at -1 so that Validate rejects it if it is never set; int.TryParse writes 0 on
    /// failure, though, so an unparsable value ends as 0 and passes the &lt; 0 check.
    /// </summary>
    static private int startingBundleVersion = -1;
    private static string bundledAssetsType;
    private static string applicationVersion;
    private static string androidVersionCode;
    private static string serverType;
    private static string balancerIP;
    private static string branchName;
    private static bool   smartfoxDebug;
    private static bool   developmentBuild;
    private static bool   obbBuild;
	private static int buildCounter;

    static private string ConfigFileName = "build_config";

    /// <summary>
    /// A null or empty resolution reads as IPAD_RETINA, while the field itself stays empty. This
    /// setter and the one on ServerType do not set parsed, so a value set before any parse is
    /// overwritten when the first getter calls ReadFromFile.
    /// </summary>
    public static string AssetResolution { get { if(!parsed) ReadFromFile();  return string.IsNullOrEmpty(assetResolution)? "IPAD_RETINA" : assetResolution; } set { assetResolution = value; } }
    public static string OutputPath { get { if(!parsed) ReadFromFile();  return outputPath; } }
    public static int StartingBundleVersion { get { if(!parsed) ReadFromFile();  return startingBundleVersion; } }
    public static string BundledAssetsType { get { if(!parsed) ReadFromFile();  return bundledAssetsType; } }
    public static string ApplicationVersion { get { if(!parsed) ReadFromFile();  return applicationVersion; } }
    public static string AndroidVersionCode { get { if(!parsed) ReadFromFile();  return androidVersionCode; } }
    public static string ServerType { get { if(!parsed) ReadFromFile();  return serverType; } set { serverType = value; } }
    public static string BalancerIP { get { if(!parsed) ReadFromFile();  return balancerIP; } }
    public static string BranchName { get { if(!parsed) ReadFromFile();  return branchName; } }
    public static bool SmartfoxDebug { get { if(!parsed) ReadFromFile();  return smartfoxDebug; } }
    public static bool DevelopmentBuild { get { if(!parsed) ReadFromFile();  return developmentBuild; } }
    public static bool ObbBuild { get { if(!parsed) ReadFromFile();  return obbBuild; } }
    public static int BuildCounter { get { if(!parsed) ReadFromFile();  return buildCounter; } }

    public static void Setup(string configFileName)
    {
        // The name is used only for this null/empty check; a non-empty name always reads the fixed
        // build_config resource.
        if(string.IsNullOrEmpty(configFileName))
            ReadFromCommandLine();
        else
            ReadFromFile();
        
        Validate();
    }

    public static void ReadFromCommandLine()
    {
        assetResolution = CommandLineReader.GetCustomArgument("assetResolution");
        outputPath = CommandLineReader.GetCustomArgument("outputPath");
        int.TryParse(CommandLineReader.GetCustomArgument("startingBundleVersion"), out startingBundleVersion);
        bundledAssetsType = CommandLineReader.GetCustomArgument("bundledAssetsType");
        applicationVersion = CommandLineReader.GetCustomArgument("applicationVersion");
        serverType = CommandLineReader.GetCustomArgument("serverType");
        balancerIP = CommandLineReader.GetCustomArgument("balancerIP");
        branchName = CommandLineReader.GetCustomArgument("branchName");
        // The match is exact and case-sensitive: only the string "true" sets the flag, so "True"
        // or "1" give false.
        smartfoxDebug = CommandLineReader.GetCustomArgument("smartfoxDebug").Equals("true");
        developmentBuild = CommandLineReader.GetCustomArgument("developmentBuild").Equals("true");
        obbBuild = CommandLineReader.GetCustomArgument("obbBuild").Equals("true");
        androidVersionCode = CommandLineReader.GetCustomArgument("androidVersionCode");
		int.TryParse(CommandLineReader.GetCustomArgument("buildCounter"), out buildCounter);
        parsed = true;
    }

    /// <summary>
    /// Reads the configuration variable from the .txt config file
    /// </summary>
    public static void ReadFromFile()
    {
        Dictionary<string, string> fileKeyValues = new Dictionary<string, string>();

        Debug.LogError("#### Reading from filename: "+ ConfigFileName+" ####");
        // Resources.Load resolves the build_config.txt that SaveToFile writes under
        // Assets/Resources and loads it as a TextAsset.
        TextAsset textAsset = Resources.Load("build_config") as TextAsset;
        if(textAsset == null)
            Debug.LogError("textAsset == null");
        else
        {
            Debug.LogError("textAsset == ");
            Debug.LogError(textAsset.text);
        }

        // Splitting on both CR and LF turns each CRLF line ending into an extra empty entry, which
        // the next check skips.
        string[] lines = textAsset.text.Split(new char[]{'\r', '\n'});
        foreach (var line in lines)
        {
            if(string.IsNullOrEmpty(line))
                continue;
            
            // Empty pieces are dropped, so "key=" yields only the key and maps it to an empty
            // string, and "a=b=c" keeps b and drops c. A repeated key keeps its last value.
            string[] keyValue = line.Split(new string[]{"="}, StringSplitOptions.RemoveEmptyEntries);
            fileKeyValues[keyValue[0]] = keyValue.Length > 1 ? keyValue[1] : string.Empty;
        }
        Debug.LogError("#### Closed file");
        // TryGetValue leaves the field null when its key is missing.
        fileKeyValues.TryGetValue("assetResolution", out assetResolution);
        fileKeyValues.TryGetValue("outputPath", out outputPath);
        // Indexing requires the key to be present: a missing startingBundleVersion or buildCounter
        // throws KeyNotFoundException.
        int.TryParse(fileKeyValues["startingBundleVersion"], out startingBundleVersion);
        fileKeyValues.TryGetValue("bundledAssetsType", out bundledAssetsType);
        fileKeyValues.TryGetValue("applicationVersion", out applicationVersion);
        fileKeyValues.TryGetValue("serverType", out serverType);
        fileKeyValues.TryGetValue("balancerIP", out balancerIP);
        fileKeyValues.TryGetValue("branchName", out branchName);
        fileKeyValues.TryGetValue("androidVersionCode", out androidVersionCode);
        string value;
        // smartfoxDebug, developmentBuild and obbBuild must also be present, because a missing key
        // leaves value null before Equals is called on it.
        fileKeyValues.TryGetValue("smartfoxDebug", out value); smartfoxDebug = value.Equals("true");
        fileKeyValues.TryGetValue("developmentBuild", out value); developmentBuild = value.Equals("true");
        fileKeyValues.TryGetValue("obbBuild", out value); obbBuild = value.Equals("true");
        int.TryParse(fileKeyValues["buildCounter"], out buildCounter);
        
        parsed = true;
    }

    public static void SaveToFile()
    {
        string path = Path.Combine(Path.Combine(Application.dataPath, "Resources"), ConfigFileName + ".txt");
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        StreamWriter writer = new StreamWriter(path);
        try
        {
            // assetResolution is written from the raw field, so an empty one stays empty rather
            // than becoming IPAD_RETINA. The remaining lines go through the getters, which call
            // ReadFromFile first if nothing has been parsed.
            writer.WriteLine("assetResolution=" + assetResolution);
            writer.WriteLine("outputPath=" + OutputPath);
            writer.WriteLine("startingBundleVersion=" + StartingBundleVersion);
            writer.WriteLine("bundledAssetsType=" + BundledAssetsType);
            writer.WriteLine("applicationVersion=" + ApplicationVersion);
            writer.WriteLine("serverType=" + ServerType);
            writer.WriteLine("balancerIP=" + BalancerIP);
            writer.WriteLine("branchName=" + BranchName);
            writer.WriteLine("androidVersionCode=" + AndroidVersionCode);
            // Booleans are written as lowercase true/false, the exact form both readers compare
            // against.
            writer.WriteLine("smartfoxDebug=" + (SmartfoxDebug?"true":"false"));
            writer.WriteLine("developmentBuild=" + (DevelopmentBuild?"true":"false"));
            writer.WriteLine("obbBuild=" + (ObbBuild?"true":"false"));
            writer.WriteLine("buildCounter=" + BuildCounter);

            writer.Close();
        }
        catch
        {
            // On a write failure the partial file is closed and deleted before the exception is
            // rethrown, so no half-written config is left on disk.
            writer.Close();
            File.Delete(path);
            throw;
        }
    }

    private static void Validate()
    {
        // Every value is logged at error level, whether or not it is valid.
        Debug.LogError("assetResolution: " + AssetResolution);
		Debug.LogError("outputPath: " + OutputPath);
        Debug.LogError("startingBundleVersion: " + StartingBundleVersion);
        Debug.LogError("bundledAssetsType: " + BundledAssetsType);
		Debug.LogError("applicationVersion: " + ApplicationVersion);
        Debug.LogError("serverType: " + ServerType);
        Debug.LogError("balancerIP: " + BalancerIP);
        Debug.LogError("branchName: " + BranchName);
        Debug.LogError("smartfoxDebug: " + SmartfoxDebug);
        Debug.LogError("developmentBuild: " + DevelopmentBuild);
        Debug.LogError("obbBuild: " + ObbBuild);
        Debug.LogError("androidVersionCode: " + AndroidVersionCode);
		Debug.LogError("buildCounter: " + BuildCounter);

		// assetResolution, branchName, buildCounter and the three flags are not required. Any
		// other missing value throws a bare Exception with no message, so the logged values above
		// are the only hint to which one failed.
		if(string.IsNullOrEmpty(OutputPath)
			|| StartingBundleVersion < 0
			|| string.IsNullOrEmpty(BundledAssetsType)
			|| string.IsNullOrEmpty(ApplicationVersion)
            || string.IsNullOrEmpty(ServerType)
            || string.IsNullOrEmpty(BalancerIP)
		    || string.IsNullOrEmpty(AndroidVersionCode))
			throw new Exception();
    }
}
