/*
 * Downloads content bundles announced by the server, unpacks them one at a time and reports
 * progress through a delegate. ProcessSFSParameters queues URL pairs (description first, then zip)
 * with one size per pair and records the target version. DownloadAndUnpackAllBundles takes a
 * snapshot of that queue. Update then polls each pair's two WWW requests; on success
 * UnpackDownloadedBundle runs a frame later and either starts the next pair or calls
 * BundleLoadingFinished. Network errors restart the current pair on the next frame. The static
 * helpers clear version-prefixed files from persistent storage, once for each migration key
 * missing from PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.IO;
using System;
using System.Text.RegularExpressions;

using P31RestKit;
using P31RestKit.Network;

public class SFSAPIBundleDownloader : MonoBehaviour {
	public const string SAVED_CONFIG_VERSION_PRETEST = "pre-test";
	public const string SAVED_CONFIG_VERSION_TEST = "test";

	/// <summary>
	/// Also the starting value of both version fields, the "1025-" image prefix added in Awake, and
	/// the version that migrations reset to.
	/// </summary>
	public static int STARTING_BUNDLE_VERSION = 1025; // its CRITICAL to update this with each new release
	public static string BUNDLED_ASSETS_TYPE = "production";
	private static string lastConfigurationPath = string.Empty;
	
	/// <summary>
	/// PlayerPrefs flags for GlobalLaunchMigration; only whether the key exists matters, not its
	/// value.
	/// </summary>
	public static string keyGlobalMigrationDone = "f_1.0.3";
	public static string key_1_4_updateDone = "f_1.4.0";
	public static string key_1_5_updateDone = "f_1.5.0";
	public static string key_1_6_updateDone = "f_1.6.0";
	public static string key_1_8_updateDone = "f_1.8.0";
	
	public bool HasNewBundlesToDownload{
		get{
			// True when the version the server announced is above the version stored after the
			// last finished download.
			return LastBundleVersionFinal > SFSAPIData.CurrentBundleVersion;
		}
	}

	public static string SavedConfigType{
		get{
				// Persisted in PlayerPrefs; ProcessSFSParameters compares it with
				// SAVED_CONFIG_VERSION_PRETEST.
				return PlayerPrefs.GetString ("SFSAPIBundleDownloader_config_type", string.Empty);
			}
		set{
				PlayerPrefs.SetString ("SFSAPIBundleDownloader_config_type", value);
		}
	}
	
	public List<string> URLList{
		get{
			return urlList;
		}
	}
	
	public List<long> BundleSizes{
		get{
			return bundleSizes;
		}
	}
	
	/// <summary>
	/// Gates the polling in Update: true while a pair is in flight, false after an error or
	/// completion and during unpacking.
	/// </summary>
	private bool checkBundlesToHandle = false;
	
	private bool hasNewBundlesToDownload = false;
	
	/// <summary>
	/// Stored so DownloadError and BundleLoadingFinished can restart downloads with the same
	/// callback.
	/// </summary>
	public BundleDownloadAndUnpackProgressDelegate bundleDownloadAndUnpackProgressDelegate;
	
	public enum BundleDownloaderState{
		Idle,
		Downloading,
		Unpacking,
		Finished,
		UnpackError
	}
	
	public delegate void BundleDownloadAndUnpackProgressDelegate (BundleDownloaderState state, int currentIdex, int allCount, float progress, List<SFSAPIDownloadedBundle> downloadedBundles);

	private WWW currentDownloadBundle;
	private WWW currentDownloadDescription;
	/// <summary>
	/// Index of the description URL in the current pair; the zip URL is at index + 1, and the index
	/// advances by 2.
	/// </summary>
	private int currentDownloadIndex;
	/// <summary>
	/// Index into the size snapshot, one entry per pair, advancing by 1.
	/// </summary>
	private int currentBundlesSizeIndex;
	private long currentDownloadSize;
		
	/// <summary>
	/// Queue filled by ProcessSFSParameters; it is moved into the CurrentlyDownloading lists when a
	/// download starts, so new announcements can arrive during a download.
	/// </summary>
	private List<string> urlList = new List<string> ();
	private List<long> bundleSizes = new List<long> ();
	
	private List<string> urllListCurrentlyDownloading = new List<string> ();
	private List<long> bundlesSizesCurrentlyDownloading = new List<long> ();
	
	private long allBundlesSizeBytes;
	private long downloadedBundlesSizeBytes;
	
	private long downloadProgress;
	
	private int lastBundleVersionFinal = STARTING_BUNDLE_VERSION;
	/// <summary>
	/// The version captured when the current snapshot was taken; BundleLoadingFinished compares it
	/// with LastBundleVersionFinal to spot newer announcements.
	/// </summary>
	private int lastBundleVersionDownload = STARTING_BUNDLE_VERSION;
	
	private List<WWW> itemsToDownload = new List<WWW> ();
	private List<SFSAPIDownloadedBundle> downloadedBundles = new List<SFSAPIDownloadedBundle> ();
	
	private float unpackedBundles;
	
	public int LastBundleVersionFinal {
		get {
			return lastBundleVersionFinal;
		}
		set {
			lastBundleVersionFinal = value;
		}
	}
	
	public int LastBundleVersionDownload {
		get {
			return lastBundleVersionDownload;
		}
		set {
			lastBundleVersionDownload = value;
		}
	}

	public static string LastConfigurationPath {
		get {
			return lastConfigurationPath;
		}
		set {
			lastConfigurationPath = value;
		}
	}
	
	#region Initialize
	/// <summary>
	/// Registers the built-in version prefix, for example "1025-", on every image manager. The
	/// files it names match the pattern that DeletePersistentFolderBundlesAndConfiguration removes.
	/// </summary>
	private void Awake ()
	{
		AvatarManager imageManager = FindObjectOfType (typeof(AvatarManager)) as AvatarManager;
		imageManager.SmallAvatarManager.AddPrefix (STARTING_BUNDLE_VERSION + "-");
		imageManager.BigAvatarManager.AddPrefix (STARTING_BUNDLE_VERSION + "-"); 
		
		SkillImageManager si = FindObjectOfType (typeof(SkillImageManager)) as SkillImageManager;
		si.SkillManager.AddPrefix (STARTING_BUNDLE_VERSION + "-");
		si.SmallSkillManager.AddPrefix (STARTING_BUNDLE_VERSION + "-");
		
		CardImageManager ci = FindObjectOfType (typeof(CardImageManager)) as CardImageManager;
		ci.SmallImageManager.AddPrefix (STARTING_BUNDLE_VERSION + "-");
		ci.BigImageManager.AddPrefix (STARTING_BUNDLE_VERSION + "-");
	}
	#endregion
	
	/// <summary>
	/// Reads "new-bundles-new" the same way in both modes. Each entry's "b_a" string array is added
	/// to the URL queue and its "s_a" long to the sizes, and "v" becomes the target version.
	/// </summary>
	public void ProcessSFSParameters (SFSObject parameters, bool fromLogin)
	{
		SFSObject bundlesNewObj = null;
		if (fromLogin) {
			if (parameters.ContainsKey ("new-bundles-new")) {
				bundlesNewObj = (SFSObject) parameters.GetSFSObject ("new-bundles-new");
			}
		} else {
			if (parameters.ContainsKey ("new-bundles-new")) {
				bundlesNewObj = (SFSObject) parameters.GetSFSObject ("new-bundles-new");
			}
		}
			
		if (bundlesNewObj != null) {
			SFSArray bundlesArr = null;

			if (bundlesNewObj.ContainsKey ("ba")) {
				bundlesArr = (SFSArray) bundlesNewObj.GetSFSArray ("ba");
				
				foreach (SFSObject bundle in bundlesArr) {
					
					// Outside login, a "but" key while the saved type is not pre-test stops
					// parsing on the first entry. Entries already queued stay, and "v" is not
					// applied.
					if (!fromLogin) {
						if (bundlesNewObj.ContainsKey ("but")) {
	                        if (SFSAPIBundleDownloader.SavedConfigType != SFSAPIBundleDownloader.SAVED_CONFIG_VERSION_PRETEST) {
								TDebug.LogError ("Bundle type invalid, returning");
								return;
							} 
						}
					} 
					
					string burlName = "b";
					string bsizeName = "s";
					
					burlName = "b_a";
					bsizeName = "s_a";
					if (bundle.ContainsKey (burlName)) {
						
						foreach (string url in bundle.GetUtfStringArray(burlName)) {
							URLList.Add (url);                
						}
					}
					
					if (bundle.ContainsKey (bsizeName)) {
						bundleSizes.Add (bundle.GetLong (bsizeName));
					}
				}
				
			}
			
			if (bundlesNewObj.ContainsKey ("v")) {
				LastBundleVersionFinal = bundlesNewObj.GetInt ("v");
			}
		}
	}

	/// <summary>
	/// A fresh call takes a snapshot of the queued URLs and sizes, totals the expected bytes and
	/// resets the indices. A retry keeps the indices and the bytes counted so far, so only the
	/// failed pair starts again.
	/// </summary>
	public void DownloadAndUnpackAllBundles (BundleDownloadAndUnpackProgressDelegate progressDelegate, bool isRetry = false)
	{
		if (!isRetry) {
			downloadedBundlesSizeBytes = 0;
			
			urllListCurrentlyDownloading.Clear ();
			urllListCurrentlyDownloading.AddRange (urlList);
			
			bundlesSizesCurrentlyDownloading.Clear ();
			bundlesSizesCurrentlyDownloading.AddRange (bundleSizes);
			
			urlList.Clear ();
			bundleSizes.Clear ();

			LastBundleVersionDownload = LastBundleVersionFinal;
			
			allBundlesSizeBytes = 0;
			// Worked total: sizes 100, 50 and 150 give allBundlesSizeBytes = 300, the denominator
			// for progress in Update.
			for (int i = 0; i < bundlesSizesCurrentlyDownloading.Count; i++) {
				allBundlesSizeBytes += bundlesSizesCurrentlyDownloading [i]; 
			}
		}
		
		itemsToDownload.Clear ();
		itemsToDownload = new List<WWW> ();
		
		// Matched by UnlockScreenSleep in BundleLoadingFinished.
		ApplicationSettings.Current.BlockScreenSleep (this);
		
		bundleDownloadAndUnpackProgressDelegate = progressDelegate;
		
		if (!isRetry) {
			currentDownloadIndex = 0;
			currentBundlesSizeIndex = 0;
		}
		bundleDownloadAndUnpackProgressDelegate(BundleDownloaderState.Downloading, currentDownloadIndex, urllListCurrentlyDownloading.Count, 0, null);
		
		DownloadSingleConfiguration (currentDownloadIndex);
		
		checkBundlesToHandle = true;
	}
	
	/// <summary>
	/// Requires index + 1 to be a valid URL index and a size for currentBundlesSizeIndex; otherwise
	/// the list indexer throws.
	/// </summary>
	private void DownloadSingleConfiguration (int index)
	{
		currentDownloadDescription = new WWW (urllListCurrentlyDownloading [index]);
		currentDownloadBundle = new WWW (urllListCurrentlyDownloading [index + 1]);
		currentDownloadSize = bundlesSizesCurrentlyDownloading [currentBundlesSizeIndex];
		
		// The coroutines only wait on the requests. Update reads completion and errors straight
		// from the WWW objects, so the values these coroutines yield are not consumed.
		StartCoroutine ("DownloadBundle", currentDownloadDescription);
		StartCoroutine ("DownloadBundle", currentDownloadBundle);
		
		checkBundlesToHandle = true;
	}
		
	private IEnumerator DownloadBundle (WWW www)
	{
		yield return www;
		if (www.error == null) {
			yield return true;
		} else {
			yield return false;
		}
	}

	/// <summary>
	/// Runs every frame while a pair is active. It reports progress, spots errors, and hands
	/// finished pairs to unpacking.
	/// </summary>
	private void Update ()
	{
		if (!checkBundlesToHandle) {
			return;
		}
					
		bool isDownloaded = false;
		
		downloadProgress = 0;
		
		// Bytes finished so far plus the current zip's fraction of its declared size. Example: 100
		// done, 0.5 of a 100-byte zip, total 300, gives 150/300 = 0.5. If the total is 0, the
		// float division gives NaN or infinity.
		downloadProgress = downloadedBundlesSizeBytes + (long) (currentDownloadBundle.progress * currentDownloadSize);
		float testetProgress = (float) downloadProgress / (float) allBundlesSizeBytes;

		if (currentDownloadBundle.isDone && currentDownloadDescription.isDone) 
		{
			isDownloaded = true;
		}
		
		// An error in either request wins over completion. The reported URL and message are the
		// zip's, even when the description failed.
		if (!string.IsNullOrEmpty (currentDownloadBundle.error) || !string.IsNullOrEmpty (currentDownloadDescription.error)) {
			checkBundlesToHandle = false;
			DownloadError (currentDownloadBundle.url, currentDownloadBundle.error);
		} else {
			bundleDownloadAndUnpackProgressDelegate(BundleDownloaderState.Downloading, currentDownloadIndex, urllListCurrentlyDownloading.Count, testetProgress, null);
			if (isDownloaded) {
				// Adds the bytes actually received, not the declared size, so later progress mixes
				// the two.
				downloadedBundlesSizeBytes += currentDownloadBundle.bytesDownloaded;
				// Only zips over 10,000,000 bytes report the Unpacking state before the unpack
				// runs.
				if (currentDownloadBundle.bytesDownloaded > 10000000) {
					bundleDownloadAndUnpackProgressDelegate(BundleDownloaderState.Unpacking, currentDownloadIndex, urllListCurrentlyDownloading.Count, 0, null);
				}
				// Clearing the gate first keeps Update from scheduling the same unpack again on
				// the next frame.
				checkBundlesToHandle = false;
				Scheduler.Instance.AddTaskAtFrame (1, delegate {
					UnpackDownloadedBundle ();
				});
			}
		}

	}

	/// <summary>
	/// Stops the coroutines and releases both requests, then schedules a retry of the same pair one
	/// frame later. No retry limit is kept here.
	/// </summary>
	private void DownloadError (string url, string errorMsg)
	{		
		checkBundlesToHandle = false;
		
		StopAllCoroutines ();
		
		currentDownloadBundle.Dispose ();
		currentDownloadDescription.Dispose ();
		currentDownloadBundle = null;
		currentDownloadDescription = null;
		
		for (int i = 0; i < itemsToDownload.Count; i++) {
			itemsToDownload [i] = null;
		}
		
		Scheduler.Instance.AddTaskAtFrame (1, delegate {
			DownloadAndUnpackAllBundles (bundleDownloadAndUnpackProgressDelegate, true);
		});
	}
	
	/// <summary>
	/// Builds a bundle from the description text and zip bytes and unpacks it. On failure it
	/// removes the bundle, takes back its bytes and reports UnpackError with the bundles finished
	/// so far. Nothing is rescheduled and the indices stay on the failed pair.
	/// </summary>
	private void UnpackDownloadedBundle ()
	{
		checkBundlesToHandle = false;
		
		SFSAPIDownloadedBundle newDownloadedBundle = new SFSAPIDownloadedBundle (currentDownloadDescription.text, currentDownloadBundle.bytes);
		downloadedBundles.Add (newDownloadedBundle);
		if (!newDownloadedBundle.Unpack ()) {
			downloadedBundles.Remove (newDownloadedBundle);
			downloadedBundlesSizeBytes -= currentDownloadBundle.bytesDownloaded;
			currentDownloadBundle.Dispose ();
			currentDownloadDescription.Dispose ();
			bundleDownloadAndUnpackProgressDelegate (BundleDownloaderState.UnpackError, currentDownloadIndex, urllListCurrentlyDownloading.Count, 1, downloadedBundles);
		} else {
		
			currentDownloadBundle.Dispose ();
			currentDownloadDescription.Dispose ();
			
			currentDownloadBundle = null;
			currentDownloadDescription = null;
			
			GC.Collect ();
			
			
			currentBundlesSizeIndex++;
			currentDownloadIndex += 2;
			// Worked end test: with 6 URLs (3 pairs) the index goes 0, 2, 4, then 6; since 6 + 1 >
			// 6, the download is finished.
			if (currentDownloadIndex + 1 > urllListCurrentlyDownloading.Count) {
				// The copy is taken before BundleLoadingFinished clears downloadedBundles, so the
				// Finished callback still gets every bundle.
				List<SFSAPIDownloadedBundle> finishedBundles = new List<SFSAPIDownloadedBundle> (downloadedBundles);
				if (BundleLoadingFinished ()) {
					bundleDownloadAndUnpackProgressDelegate (BundleDownloaderState.Finished, currentDownloadIndex, urllListCurrentlyDownloading.Count, 1, finishedBundles);
					downloadedBundles.Clear ();
				}
			} else {
				DownloadSingleConfiguration (currentDownloadIndex);
			}
		}
	}
	
	/// <summary>
	/// Processes bundles one after another through callbacks, starting at index. Each gets the ID
	/// CurrentBundleVersion + index + 1; for example, 1025 with index 0 gives 1026. onFinish runs
	/// once the index passes the end, and runs at once when the list is empty.
	/// </summary>
	public void ProcessDownloadedBundle(int index, ActionDelegate onFinish)
	{
		if (index > downloadedBundles.Count - 1) {
			if (onFinish != null) {
				onFinish ();
			}	
		} else {
			downloadedBundles[index].Process(
				delegate
				{
			
					unpackedBundles ++;
					ProcessDownloadedBundle(index + 1, onFinish);
					
				}, SFSAPIData.CurrentBundleVersion + index + 1);
		}
	}
	
	/// <summary>
	/// If a newer version was announced while downloading, it starts a fresh download of the newly
	/// queued pairs and returns false, keeping the bundles already unpacked. Otherwise it records
	/// the last bundle's configuration path and saves the version, which needs at least one
	/// downloaded bundle.
	/// </summary>
	public bool BundleLoadingFinished ()
	{
		if (LastBundleVersionFinal != LastBundleVersionDownload) {
			DownloadAndUnpackAllBundles (bundleDownloadAndUnpackProgressDelegate);
			return false;
		}
		ApplicationSettings.Current.UnlockScreenSleep (this);
		
		LastConfigurationPath = downloadedBundles [downloadedBundles.Count - 1].ConfigurationPath;
		SFSAPIData.CurrentBundleVersion = LastBundleVersionFinal;
		
		StopAllCoroutines ();
		
		// Skips the last entry.
		for (int i = 0; i < itemsToDownload.Count - 1; i++) {
			itemsToDownload [i].Dispose ();
			itemsToDownload [i] = null;
		}
		
		for (int i = 0; i < downloadedBundles.Count; i++) {
			downloadedBundles [i] = null;
		}
		downloadedBundles.Clear ();
		
		itemsToDownload.Clear ();
		itemsToDownload = new List<WWW> ();
		
		GC.Collect ();
		

		return true;
	}

	/// <summary>
	/// The big avatar and big card lists refresh without being awaited. Skill, then small avatar,
	/// then small card images refresh in a chain of callbacks, and only then does onFinish run.
	/// </summary>
	public void ParseConfigurationFiles (ActionDelegate onFinish)
	{
		AvatarManager imageManager = FindObjectOfType (typeof(AvatarManager)) as AvatarManager;
		SkillImageManager si = FindObjectOfType (typeof(SkillImageManager)) as SkillImageManager;
		CardImageManager ci = FindObjectOfType (typeof(CardImageManager)) as CardImageManager;

		imageManager.BigAvatarManager.UpdateImageList (null);
		ci.BigImageManager.UpdateImageList (null);

		ActionDelegate action = delegate {
			imageManager.SmallAvatarManager.UpdateImageList (delegate {
				ci.SmallImageManager.UpdateImageList (delegate {
					if (onFinish != null) {
						onFinish ();
					}
				});
			});
		};

		si.UpdateImageList (delegate {
			action();
		});
	}
	
	/// <summary>
	/// Deletes only files directly in the folder, not in subfolders, whose names start with digits
	/// and a hyphen (such as "1025-card.png") or with "string-". It then deletes the plain,
	/// encrypted and hash configuration files if they exist. A missing folder throws from GetFiles.
	/// </summary>
	public static void DeletePersistentFolderBundlesAndConfiguration (string path)
	{
		DirectoryInfo directoryInfo = new DirectoryInfo (path);
		FileInfo[] files = directoryInfo.GetFiles ();
		
		foreach (FileInfo whateverfound in files) {
			var regex = new Regex ("^[\\d]+\\-");
			if (regex.IsMatch (whateverfound.Name)) {
				File.Delete (whateverfound.FullName);
			}
			var regex2 = new Regex ("^string-");
			if (regex2.IsMatch (whateverfound.Name)) {
				File.Delete (whateverfound.FullName);
			}
		}
		
		string configPath = Path.Combine (path, MainParser.ConfigurationFileName);
		string configPathEncrypted = Path.Combine (path, MainParser.ConfigurationEncryptedFileName);
		string hashfilepath = Path.Combine (path, MainParser.ConfigurationMD5FileName);
		
		if (File.Exists (configPath)) {
			File.Delete (configPath);
		}
		if (File.Exists (configPathEncrypted)) {
			File.Delete (configPathEncrypted);
		}
		if (File.Exists (hashfilepath)) {
			File.Delete (hashfilepath);
		}
	}
	
	/// <summary>
	/// Each missing key triggers a full wipe and a reset to STARTING_BUNDLE_VERSION, so a fresh
	/// install wipes five times in a row and then has every key set.
	/// </summary>
	public static void GlobalLaunchMigration ()
	{
		if (!PlayerPrefs.HasKey (keyGlobalMigrationDone)) {
			DeletePersistentFolderBundlesAndConfiguration (Application.persistentDataPath);
			
			SFSAPIData.CurrentBundleVersion = SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION;
			
			PlayerPrefs.SetString (keyGlobalMigrationDone, "1");
		}
		
		if (!PlayerPrefs.HasKey (key_1_4_updateDone)) {
			DeletePersistentFolderBundlesAndConfiguration (Application.persistentDataPath);
			
			SFSAPIData.CurrentBundleVersion = SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION;
			
			PlayerPrefs.SetString (key_1_4_updateDone, "1");
		}
		
		if (!PlayerPrefs.HasKey (key_1_5_updateDone)) {
			DeletePersistentFolderBundlesAndConfiguration (Application.persistentDataPath);
			
			SFSAPIData.CurrentBundleVersion = SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION;
			
			PlayerPrefs.SetString (key_1_5_updateDone, "1");
		}
		
		if (!PlayerPrefs.HasKey (key_1_6_updateDone)) {
			DeletePersistentFolderBundlesAndConfiguration (Application.persistentDataPath);
			
			SFSAPIData.CurrentBundleVersion = SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION;
			
			PlayerPrefs.SetString (key_1_6_updateDone, "1");
		}
		
		if (!PlayerPrefs.HasKey (key_1_8_updateDone)) {
			DeletePersistentFolderBundlesAndConfiguration (Application.persistentDataPath);
			
			SFSAPIData.CurrentBundleVersion = SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION;
			
			PlayerPrefs.SetString (key_1_8_updateDone, "1");
		}
	}
}
