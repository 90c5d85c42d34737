/*
 * Extracts asset bundle (.unity3d) and text entries from the app's zip archive into
 * persistentDataPath, and records success in a saved flag so later runs skip the work. The archive
 * is the Android main expansion (OBB) file, or Application.dataPath itself when
 * BuildConfig.ObbBuild is off. The OBB location is built from the package name and version code,
 * which are fetched once over JNI, under the external storage obb folder; it is null when storage
 * isn't mounted. Update reacts to key presses on a ZipWrapper opened in Awake. Two CopyFile
 * overloads copy a stream to a file in 2 KB chunks.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class AndroidAssetBundles : MonoBehaviour
{
    /// <summary>
    /// Compared with the string getExternalStorageState returns; any other state makes
    /// GetExpansionFilePath return null.
    /// </summary>
    private const string EnvironmentMediaMonted = "mounted";
    private const string obbPath = "Android/obb";
    /// <summary>
    /// Prefix of the saved flag's key; WasCorrectlyUnzipped appends GetFullBundleName, giving
    /// unzip_full_success_first_bundle.
    /// </summary>
    private const string unzipFullSuccess = "unzip_full_success";

    private string obbPackage;
    /// <summary>
    /// Zero means PopulateOBBData has not cached the version code yet.
    /// </summary>
    private int obbVersion;

	ZipWrapper zip;

	public void Awake()
	{
		zip = new ZipWrapper("Assets/ZipTest/Input/main.1.com.oblenex.elementsfree10.obb");
     }

    /// <summary>
    /// Matches names ending in neither .txt nor .unity3d, so RemoveAll leaves only those two kinds
    /// in the list.
    /// </summary>
    static Predicate<string> dxt = (string f) =>
    {
        return !f.EndsWith(".txt") && !f.EndsWith(".unity3d");
    };

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.A))
        {
            List<string> all = zip.GetAllFiles();
            all.RemoveAll(dxt);
            Debug.LogError(all.ToStringDebug());
        }

        if (Input.GetKeyUp(KeyCode.B))
        {
            zip.Unpack("assets/999-avatar_big1.txt", "Assets/ZipTest/Output/999-avatar_big1.txt");
        }
    }

    /// <summary>
    /// A missing key reads as false instead of relying on GetBool's default; the setter calls Save
    /// right after each write.
    /// </summary>
    public bool WasCorrectlyUnzipped
	{
		get
        {
            if (!UserPlayerPrefs.HasKey(unzipFullSuccess + GetFullBundleName()))
            {
                return false;
            }
			return UserPlayerPrefs.GetBool(unzipFullSuccess+GetFullBundleName());
		}
		private set
		{
			UserPlayerPrefs.SetBool(unzipFullSuccess+GetFullBundleName(), value);
			UserPlayerPrefs.Save();
		}
	}
	
	string GetFullBundleName()
	{
		return "_first_bundle";
	}

	private bool CopyBundles()
	{
        Debug.LogError("#### CopyBundles START");
		// Once a run has set the flag, later calls return at once without opening the archive.
		if (WasCorrectlyUnzipped)
		{
			return true;
		}

        Debug.LogError("#### " + Application.streamingAssetsPath + "");
        Debug.LogError("#### jar:file://" + Application.dataPath + "!/assets/");
        Debug.LogError("#### " + Application.persistentDataPath + "");

        string streamingAssetsPath = Application.streamingAssetsPath;

        ZipFile zipFile = null;
        try
        {
            // A null path from GetObbFilePath, which happens when storage is not mounted, makes
            // OpenRead throw; the exception passes through the finally block and leaves the flag
            // unset.
            FileStream fs = File.OpenRead(GetObbFilePath());
            zipFile = new ZipFile(fs);

            foreach (ZipEntry zipEntry in zipFile)
            {
                if (!zipEntry.IsFile)
                {
                    continue;           // Ignore directories
                }
                String entryFileName = zipEntry.Name;

                // Only entries whose names contain .unity3d or .txt anywhere are extracted.
                if (!entryFileName.Contains(".unity3d") && !entryFileName.Contains(".txt"))
                {
                    continue;
                }

                Debug.LogError("#### FILE: " + entryFileName);


                byte[] buffer = new byte[4096];     // 4K is optimum
                Stream zipStream = zipFile.GetInputStream(zipEntry);

                // Every "assets/" segment is removed, so assets/bundles/a.unity3d lands at
                // persistentDataPath/bundles/a.unity3d.
                String fullZipToPath = Path.Combine(Application.persistentDataPath, entryFileName.Replace("assets/", string.Empty));
                // Entries that climb out with .. segments or are rooted elsewhere resolve outside
                // persistentDataPath and are skipped rather than written.
                if (!IsInsideFolder(Application.persistentDataPath, fullZipToPath))
                {
                    Debug.LogError("#### SKIPPED FILE: " + entryFileName);
                    continue;
                }
                string directoryName = Path.GetDirectoryName(fullZipToPath);
                if (directoryName.Length > 0)
                {
                    Directory.CreateDirectory(directoryName);
                }

                using (FileStream streamWriter = File.Create(fullZipToPath))
                {
                    StreamUtils.Copy(zipStream, streamWriter, buffer);
                }
            }
        }
        finally
        {
            if (zipFile != null)
            {
                // Setting IsStreamOwner before Close makes the ZipFile also close the FileStream
                // opened above.
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }

        // Reached only when the loop finishes without an exception, so a partial extraction never
        // sets the flag.
        WasCorrectlyUnzipped = true;
        return true;
    }

    /// <summary>
    /// True when path resolves under baseFolder; a null or empty baseFolder means the current
    /// directory. The separator appended to root stops a sibling such as /data/files2/x from
    /// matching /data/files. A path like /data/files/../x normalizes to /data/x and fails.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string path)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
    }

    /// <summary>
    /// Copies s to filePath in 2048-byte reads until Read returns 0, then closes s. On an
    /// IOException while writing, it closes s and returns false, leaving the partly written file.
    /// Either way the caller hands over ownership of s.
    /// </summary>
    private static bool CopyFile(FileStream s, string filePath)
    {
        using (var outputStream = File.Create(filePath))
        {
            int length = 2048;
            byte[] buffer = new byte[length];

            while (true)
            {
                length = s.Read(buffer, 0, buffer.Length);

                if (length > 0)
                {
                    try
                    {
                        outputStream.Write(buffer, 0, length);
                    }
                    catch (IOException ex)
                    {
                        s.Close();
                        return false;
                    }
                }
                else
                {
                    break;
                }
            }
            outputStream.Close();
        }
        s.Close();

        return true;
    }

    /// <summary>
    /// Same loop as the FileStream overload, reading decompressed bytes from a ZipInputStream.
    /// </summary>
    private static bool CopyFile(ZipInputStream s, string filePath)
    {
        using (var outputStream = File.Create(filePath))
        {
            int length = 2048;
            byte[] buffer = new byte[length];

            while (true)
            {
                length = s.Read(buffer, 0, buffer.Length);

                if (length > 0)
                {
                    try
                    {
                        outputStream.Write(buffer, 0, length);
                    }
                    catch (IOException ex)
                    {
                        s.Close();
                        return false;
                    }
                }
                else
                {
                    break;
                }
            }
            outputStream.Close();
        }
        s.Close();
        return true;
    }

    /// <summary>
    /// Fetches the package name and versionCode from the current activity over JNI. A versionCode
    /// of 0 would leave obbVersion looking unset, so the query would repeat on each call.
    /// </summary>
    private void PopulateOBBData()
    {
        // If we have already populated data, early out
        if (obbVersion != 0)
            return;

        using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

            // Get the package name	
            obbPackage = currentActivity.Call<String>("getPackageName");

            // Get the Version code from the Context
            AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject pInfo = pm.Call<AndroidJavaObject>("getPackageInfo", obbPackage, 0);

            // Cache this as we need it to build the path to the file
            obbVersion = pInfo.Get<int>("versionCode");
        }
    }

    /// <summary>
    /// Returns &lt;external storage&gt;/Android/obb/&lt;package&gt;, e.g.
    /// /storage/emulated/0/Android/obb/com.example.app, or null when the storage state is not
    /// mounted.
    /// </summary>
    private string GetExpansionFilePath()
    {
        // Check that we have valid OBB data cached, very unlikely to fail..
        PopulateOBBData();

        // Check the external storage is actually mounted before attempting to read OBB files
        using (AndroidJavaClass jc = new AndroidJavaClass("android.os.Environment"))
        {
            string st = jc.CallStatic<String>("getExternalStorageState");

            if (st != EnvironmentMediaMonted)
            {
                return null;
            }

            // Using unity streaming assets will cause the application to crawl on loading obbs..
            // Read this for more details http://forum.unity3d.com/threads/how-to-assetbundle-from-obb-file-expansion-android.112937/page-2
            // Get the external files directory
            using (AndroidJavaObject externalFilesDir = jc.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
            {
                string externalStoragePath = externalFilesDir.Call<string>("getPath");
                return string.Format("{0}/{1}/{2}", externalStoragePath, obbPath, obbPackage);
            }
        }
    }

    /// <summary>
    /// With obbVersion 12 and package com.example.app, the result is &lt;obb
    /// folder&gt;/main.12.com.example.app.obb; it is null when storage is not mounted.
    /// GetExpansionFilePath is called twice, and each call rechecks the storage state.
    /// </summary>
    private string GetObbFilePath()
    {
        if (!BuildConfig.ObbBuild)
        {
            return Application.dataPath;
        }

        // Check that we have valid OBB data cached, very unlikely to fail..
        PopulateOBBData();

        // Notice we use the saved Obb version, as this is what we are expecting/want
        string obbName = "main." + obbVersion + "." + obbPackage + ".obb";

        // Check if the expansion path is valid.
        if (GetExpansionFilePath() == null)
        {
            return null;
        }

        // Return the full path
        return Path.Combine(GetExpansionFilePath(), obbName);
    }
}
