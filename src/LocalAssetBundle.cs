/*
 * Loads one Unity asset bundle per component and registers it by BundleName in a static table that
 * AssetQualityBundle reads through Bundles. Uncompressed bundles come from streamingAssetsPath.
 * Compressed ones come from persistentDataPath, and when that file is absent the Android main
 * expansion (OBB) archive is unzipped there first. Files of older BundleVersions are deleted, and
 * a saved flag keyed by name and version records whether the last extraction finished, so an
 * interrupted one is discarded. Each instance attempts loading at most once; a failed extraction
 * deletes the current file and unregisters the component.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using UnityEngine;

public class LocalAssetBundle : MonoBehaviour
{
    private const string EnvironmentMediaMonted = "mounted";
    private const string obbPath = "Android/obb";
    private const string unzipFullSuccess = "unzip_full_success";

    /// <summary>
    /// Built once, on first access to Bundles, from allAssetsBundle, and returned unchanged
    /// afterwards.
    /// </summary>
    private static ImmutableDictionary<string, LocalAssetBundle> _allAssetBundleImmutable;

    private static Dictionary<string, LocalAssetBundle> allAssetsBundle = new Dictionary<string, LocalAssetBundle>();

    private string obbPackage;
    private int obbVersion;

    private AssetBundle bundle;
    /// <summary>
    /// Set on the first LoadBundle call, so a failed load is never retried.
    /// </summary>
    private bool wasLoadBundleTried;

    public string BundleName;
    public int BundleVersion = 1;

    public bool LoadOnAwake = true;
    public bool EncryptFullPaths;
    public bool IsCompressed;

    public static ImmutableDictionary<string, LocalAssetBundle> Bundles
    {
        get
        {            
            if (_allAssetBundleImmutable == null)
            {
                _allAssetBundleImmutable = new ImmutableDictionary<string, LocalAssetBundle>(allAssetsBundle);
            }
            return _allAssetBundleImmutable;
        }
    }

	public bool IsLoaded { get; private set; }

	/// <summary>
	/// The key is unzip_full_success plus name and version, e.g. BundleName Main with version 2
	/// gives unzip_full_successMain2; a missing key reads as false.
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

	public void Awake()
	{
		IsLoaded = false;
		Register();
        if (LoadOnAwake)
        {
            LoadBundle();
        }
	}

	/// <summary>
	/// Once a load has been attempted, LoadBundle returns false after this, because the attempt is
	/// remembered and IsLoaded is cleared.
	/// </summary>
	public void OnDestroy()
	{
		UnloadBundle();
		Unregister();
	}

	public bool LoadBundle()
	{
		if (IsLoaded)
		{
			return true;
		}

		if (wasLoadBundleTried)
		{
			return false;
		}

		wasLoadBundleTried = true;

		return DoLoadBundle();
	}

	private void Register()
	{
        DictionaryExtender.SetValue(allAssetsBundle, BundleName, this); 
	}

	private void Unregister()
	{
		if (allAssetsBundle.ContainsKey(BundleName))
		{
			allAssetsBundle.Remove(BundleName);
		}
	}

	private void UnloadBundle()
	{
		if (!IsLoaded)
		{
			return;
		}

		// Unload(true) also destroys objects already loaded from the bundle; GC.Collect then
		// forces a full collection.
		bundle.Unload(true);
		System.GC.Collect();
		IsLoaded = false;
	}
	
	private bool DoLoadBundle()
	{
		// On failed extraction, the current version's file is deleted and the component is removed
		// from allAssetsBundle.
		if (!UncompressFileIfNeeded())
		{
			RemoveCurrentBundle();
			UnloadBundle();
			Unregister();
			return false;
		}

        // CreateFromFile returns null when the file cannot be read as a bundle, which leaves
        // IsLoaded false.
        bundle = AssetBundle.CreateFromFile(GetBundleFilePath());
		IsLoaded = bundle != null;
		return IsLoaded;
	}

	private bool UncompressFileIfNeeded()
	{
		if (!IsCompressed)
		{
			return true;
		}
		
		// Order matters: old versions are deleted first, then the current file unless the last
		// extraction was flagged complete, and only then is existence checked. Example: Main at
		// version 3 deletes Main1.unity3d and Main2.unity3d, then keeps Main3.unity3d only if the
		// flag is set.
		CheckPreviousBundles();

        CheckBundleComplete();

		if (File.Exists(GetBundleFilePath()))
		{
			return true;
		}
		
		// bundle file is not there, we need to uncompress
		
		WasCorrectlyUnzipped = false;

        // The flag was cleared just above, before any unzip, so a crash mid-extraction leaves it
        // false and the next run deletes the partial file. A missing OBB path or file fails the
        // load.
        if (GetObbFilePath() == null)
        {
            return false;
        }
        
        if (!File.Exists(GetObbFilePath()))
        {
            return false;
        }

        // FileHelper.UnzipFile's result becomes both the saved flag and the return value.
        WasCorrectlyUnzipped = FileHelper.UnzipFile(GetObbFilePath(), UnityEngine.Application.persistentDataPath);
			
		return WasCorrectlyUnzipped;
	}

    private void CheckPreviousBundles()
	{
		// Version 1 or lower has no predecessors to delete.
		if (BundleVersion > 1)
		{
			for (int i=1; i<BundleVersion; i++)
			{
				RemoveAssetBundle(i);
			}
		}
	}

    private void CheckBundleComplete()
	{
		//It was not well unzipped last time, or the file doesn't exist
		if (!WasCorrectlyUnzipped)
		{
			RemoveCurrentBundle();
		}
	}

    string GetFullBundleName()
    {
        return BundleName+BundleVersion;
    }

	private string GetBundleFilePath()
    {
        // Main at version 2 maps to persistentDataPath/Main2.unity3d when IsCompressed, otherwise
        // to streamingAssetsPath/Main2.unity3d.
        return IsCompressed ? Path.Combine(UnityEngine.Application.persistentDataPath, GetFullBundleName() + ".unity3d") :
                               Path.Combine(UnityEngine.Application.streamingAssetsPath, GetFullBundleName() + ".unity3d");
    }

	private string GetCompressedBundleFilePath()
    {
        return Path.Combine(UnityEngine.Application.streamingAssetsPath, GetFullBundleName() + ".zip");
    }

	private string EncodeObjectNameInsideAssetBundle(string fullPath)
	{
		// Without EncryptFullPaths only the file name is kept, so Textures/hero.png looks up
		// hero.png, and equal file names in different folders share one asset name.
		return EncryptFullPaths ? FileHelper.EncryptPath(fullPath) : Path.GetFileName(fullPath);
	}
	
	void RemoveCurrentBundle()
	{
		RemoveAssetBundle(BundleVersion);
	}
	
	/// <summary>
	/// LoadBundle runs here too, so a component with LoadOnAwake off loads on its first request;
	/// the result is null if loading fails.
	/// </summary>
	public T Load<T>(string name) where T : UnityEngine.Object
	{
        if (!LoadBundle())
        {
            return null;
        }
		T result = bundle.LoadAsset<T>(EncodeObjectNameInsideAssetBundle(name));
		return result;
	}
	
	void RemoveAssetBundle(int version)
	{
        // Version files are named BundleName plus version, matching GetFullBundleName for the
        // current version.
        RemoveAssetBundle(Path.Combine(UnityEngine.Application.persistentDataPath, BundleName + version + ".unity3d"));
	}

	static void RemoveAssetBundle(string path)
	{
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

    /// <summary>
    /// Caches the package name and versionCode from the current activity over JNI; zero means they
    /// have not been fetched yet.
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
    /// Returns &lt;external storage&gt;/Android/obb/&lt;package&gt;, or null when the storage state
    /// is not mounted.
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
    /// With obbVersion 12 and obbPackage com.example.app, the name is main.12.com.example.app.obb
    /// inside the expansion folder; the result is null when storage is not mounted.
    /// </summary>
    private string GetObbFilePath()
    {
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
