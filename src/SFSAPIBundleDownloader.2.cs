/*
 * Downloads server-listed content bundles as pairs of a description file and an archive, unpacks
 * each into the persistent data folder and reports every stage through one progress delegate.
 * ProcessSFSParameters queues URLs, sizes and a target version from a server response.
 * DownloadAndUnpackAllBundles snapshots that queue and starts the first pair. Update then polls
 * both WWW requests each frame, and UnpackDownloadedBundle hands the bytes to
 * SFSAPIDownloadedBundle before chaining the next pair. BundleLoadingFinished either restarts when
 * a newer version was announced meanwhile, or records the new version. The checkBundlesToHandle
 * flag gates all Update polling and is cleared on every error, unpack and retry path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using P3;
using Prime31;
using Sfs2X.Entities.Data;


// For internal handling of all the bundles
//
// Bundles newer than STARTING_BUNDLE_VERSION are listed by the server, downloaded with this downloader script
// and unpacked into the persistent data folder.
//-------------------------------------------------------------------
public class SFSAPIBundleDownloader : MonoBehaviour {

    #region constants
    /// <summary>
    /// Compared against SavedConfigType when a non-login response carries a bundle type.
    /// </summary>
    public const string SAVED_CONFIG_VERSION_PRETEST = "pre-test";
    public const string SAVED_CONFIG_VERSION_TEST = "test";

    /// <summary>
    /// Version of the content shipped with the build; Awake uses it as a file-name prefix for all
    /// image managers, and both last-version fields start from it.
    /// </summary>
    public static int STARTING_BUNDLE_VERSION = 717;
    public static string BUNDLED_ASSETS_TYPE = "production";
    #endregion

    #region variables
    /// <summary>
    /// Set from the last downloaded bundle's configuration path once a download run finishes.
    /// </summary>
    private static string lastConfigurationPath = string.Empty;

    public static string keyGlobalMigrationDone = "f_1.0.3";
    public static string key_1_4_updateDone = "f_1.4.0";
    public static string key_1_5_updateDone = "f_1.5.0";

    /// <summary>
    /// True only when the server has announced a version above the one recorded in SFSAPIData, for
    /// example 720 against 717.
    /// </summary>
    public bool HasNewBundlesToDownload {
        get {
            return LastBundleVersionFinal > SFSAPIData.CurrentBundleVersion;
        }
    }

    /// <summary>
    /// Stored in PlayerPrefs, so it survives restarts; it reads as an empty string until first set.
    /// </summary>
    public static string SavedConfigType {
        get {
            return PlayerPrefs.GetString("SFSAPIBundleDownloader_config_type", string.Empty);
        }
        set {
            PlayerPrefs.SetString("SFSAPIBundleDownloader_config_type", value);
        }
    }
    #endregion

    #region delegate
    public enum BundleDownloaderState {
        Idle,
        Downloading,
        Unpacking,
        Finished,
        Error
    }

    /// <summary>
    /// currentIdex counts URLs, not bundles, and advances by two per bundle; downloadedBundles is
    /// non-null only in the Finished report.
    /// </summary>
    public delegate void BundleDownloadAndUnpackProgressDelegate(BundleDownloaderState state, int currentIdex, int allCount, float progress, List<SFSAPIDownloadedBundle> downloadedBundles);
    public BundleDownloadAndUnpackProgressDelegate bundleDownloadAndUnpackProgressDelegate = null;
    #endregion
    // Private bundle downloader variables
    //----------------------------------

    #region private variables
    private List<string> urlList = new List<string>();
    /// <summary>
    /// One size per description and bundle pair, parallel to urlList.
    /// </summary>
    private List<long> bundleSizes = new List<long>();
    /// <summary>
    /// Snapshot of the queued URLs and sizes taken when a fresh run starts, so responses arriving
    /// during the download add to the queue without disturbing the current run.
    /// </summary>
    private List<string> urllListCurrentlyDownloading = new List<string>();
    private List<long> bundlesSizesCurrentlyDownloading = new List<long>();

    /// <summary>
    /// Update reads currentDownloadBundle without a null check, so this must be false whenever the
    /// current requests are null.
    /// </summary>
    private bool checkBundlesToHandle = false;
    private WWW currentDownloadBundle;
    private WWW currentDownloadDescription;
    private List<WWW> itemsToDownload = new List<WWW>();
    /// <summary>
    /// Index of the description URL of the current pair; the bundle URL sits at the next index.
    /// </summary>
    private int currentDownloadIndex = 0;
    /// <summary>
    /// Index into the size snapshot; it advances by one per pair while currentDownloadIndex
    /// advances by two.
    /// </summary>
    private int currentBundlesSizeIndex = 0;
    private long currentDownloadSize = 0;
    /// <summary>
    /// Sum of the declared sizes of all bundles in the run, the denominator of the progress
    /// fraction.
    /// </summary>
    private long allBundlesSizeBytes = 0;
    /// <summary>
    /// Real bytes received for finished bundles, rolled back when an unpack fails.
    /// </summary>
    private long downloadedBundlesSizeBytes = 0;
    private long downloadProgress = 0;
    private float unpackedBundles = 0f;

    private List<SFSAPIDownloadedBundle> downloadedBundles = new List<SFSAPIDownloadedBundle>();
    private bool hasNewBundlesToDownload = false;
    /// <summary>
    /// Version the server last announced, updated by ProcessSFSParameters even mid-download.
    /// </summary>
    private int lastBundleVersionFinal = STARTING_BUNDLE_VERSION;
    /// <summary>
    /// Version captured when the current run started; a mismatch with the final version makes
    /// BundleLoadingFinished restart.
    /// </summary>
    private int lastBundleVersionDownload = STARTING_BUNDLE_VERSION;
    #endregion

    #region properties
    public List<string> URLList {
        get {
            return this.urlList;
        }
    }

    public List<long> BundleSizes {
        get {
            return this.bundleSizes;
        }
    }

    public int LastBundleVersionFinal {
        get { return this.lastBundleVersionFinal; }
        set { this.lastBundleVersionFinal = value; }
    }

    public int LastBundleVersionDownload {
        get { return this.lastBundleVersionDownload; }
        set { this.lastBundleVersionDownload = value; }
    }

    public static string LastConfigurationPath {
        get { return SFSAPIBundleDownloader.lastConfigurationPath; }
        set { SFSAPIBundleDownloader.lastConfigurationPath = value; }
    }

    #endregion
    #region MonoBehaviour
    //----------------------------------
    void Awake()
    {

        // Registers the shipped version as a prefix on all six image managers; it assumes each
        // manager object exists in the scene.
        AvatarManager managerAvatar = FindObjectOfType(typeof(AvatarManager)) as AvatarManager;
        managerAvatar.SmallAvatarManager.AddPrefix(STARTING_BUNDLE_VERSION + "-");
        managerAvatar.BigAvatarManager.AddPrefix(STARTING_BUNDLE_VERSION + "-");

        SkillImageManager managerSkill = FindObjectOfType(typeof(SkillImageManager)) as SkillImageManager;
        managerSkill.SkillManager.AddPrefix(STARTING_BUNDLE_VERSION + "-");
        managerSkill.SmallSkillManager.AddPrefix(STARTING_BUNDLE_VERSION + "-");
        
        CardImageManager managerCard = FindObjectOfType(typeof(CardImageManager)) as CardImageManager;
        managerCard.SmallImageManager.AddPrefix(STARTING_BUNDLE_VERSION + "-");
        managerCard.BigImageManager.AddPrefix(STARTING_BUNDLE_VERSION + "-");

    }

    #endregion
    #region bundle loading (update methods)
    //----------------------------------
    public void ProcessSFSParameters(SFSObject parameters, bool fromLogin)
    {

        // The same key is read whether or not the response came from login.
        SFSObject result = null;
        if (fromLogin && parameters.ContainsKey("new-bundles-new"))
        {
            result = (SFSObject)parameters.GetSFSObject("new-bundles-new");
        }
        else if (parameters.ContainsKey("new-bundles-new"))
        {
            result = (SFSObject)parameters.GetSFSObject("new-bundles-new");
        }
        if (result != null)
        {
            SFSArray array = null;
            if (result.ContainsKey("ba"))
            {
                array = (SFSArray)result.GetSFSArray("ba");
                foreach (SFSObject object2 in array)
                {
                    // The test reads result, not the entry, so when it holds it returns on the
                    // first entry, before any URL is queued and before the version is read.
                    if (!fromLogin && result.ContainsKey("but") && SFSAPIBundleDownloader.SavedConfigType != SFSAPIBundleDownloader.SAVED_CONFIG_VERSION_PRETEST)
                    {
                        TDebug.LogError("Bundle type invalid, returning");
                        return;
                    }
                    // Only the b_a URL array and the s_a size are read from each entry.
                    string key = "b";
                    string str2 = "s";
                    key = "b_a";
                    str2 = "s_a";
                    if (object2.ContainsKey(key))
                    {
                        // URLs are appended in server order; DownloadSingleConfiguration expects
                        // them to alternate description then bundle, with one size per pair, so
                        // each entry should supply two URLs and one size.
                        foreach (string item in object2.GetUtfStringArray(key))
                        {
                            this.URLList.Add(item);
                            Debug.LogError("link = " + item);
                        }
                    }
                    if (object2.ContainsKey(str2))
                    {
                        this.bundleSizes.Add(object2.GetLong(str2));
                    }
                }
            }
            if (result.ContainsKey("v"))
            {
                // Taken even when no bundle entries were listed, which can make
                // HasNewBundlesToDownload true with an empty queue.
                this.LastBundleVersionFinal = result.GetInt("v");
            }
        }
    }


    //----------------------------------------------------------------------------------------------------------------------
    #region bundles unpacking routine
    //---------------------------------
    /// <summary>
    /// Downloads all bundles and launches OnFinish when complete with bundles list
    /// </summary>
    public void DownloadAndUnpackAllBundles(BundleDownloadAndUnpackProgressDelegate progressDelegate, bool isRetry = false) {
        // A retry keeps the running byte counts, the snapshot and the indices, and only restarts
        // the current pair.
        if (!isRetry) {
            downloadedBundlesSizeBytes = 0;
            urllListCurrentlyDownloading.Clear();
            urllListCurrentlyDownloading.AddRange(URLList);

            bundlesSizesCurrentlyDownloading.Clear();
            bundlesSizesCurrentlyDownloading.AddRange(BundleSizes);

            // Clearing the live queue lets later server responses queue only bundles that arrive
            // after this snapshot.
            URLList.Clear();
            BundleSizes.Clear();

            // Remembers which version this run targets, for the comparison in
            // BundleLoadingFinished.
            LastBundleVersionDownload = LastBundleVersionFinal;

            allBundlesSizeBytes = 0;
            // For example, declared sizes 40 MB and 60 MB give a total of 100 MB.
            foreach (long size in bundlesSizesCurrentlyDownloading) {
                allBundlesSizeBytes += size;
            }
        }

        itemsToDownload.Clear();
        itemsToDownload = new List<WWW>();

        // Screen sleep stays blocked until BundleLoadingFinished unlocks it; the error paths shown
        // do not unlock it.
        ApplicationSettings.Current.BlockScreenSleep(this);
        bundleDownloadAndUnpackProgressDelegate = progressDelegate;
        if (!isRetry) {
            currentDownloadIndex = 0;
            currentBundlesSizeIndex = 0;
        }
        // Reports the starting state with zero progress before the first request is created.
        bundleDownloadAndUnpackProgressDelegate(BundleDownloaderState.Downloading, currentDownloadIndex, urllListCurrentlyDownloading.Count, 0f, null);
        DownloadSingleConfiguration(currentDownloadIndex);

        checkBundlesToHandle = true;
    }
       
    /// <summary>
    /// For example, index 4 fetches the description from URL 4 and the bundle from URL 5, with the
    /// size taken from size entry 2; an odd-length URL list throws on the last pair.
    /// </summary>
    private void DownloadSingleConfiguration(int index) {
        currentDownloadDescription = new WWW(urllListCurrentlyDownloading[index]);
        currentDownloadBundle = new WWW(urllListCurrentlyDownloading[index + 1]);
        currentDownloadSize = bundlesSizesCurrentlyDownloading[currentBundlesSizeIndex];

        
        // Both requests run in parallel; Update, not these coroutines, decides when the pair is
        // complete.
        StartCoroutine("DownloadBundle", currentDownloadDescription);
        StartCoroutine("DownloadBundle", currentDownloadBundle);
        
        checkBundlesToHandle = true;
    }

    /// <summary>
    /// Waits for the request to finish; the true or false it yields afterwards is not read by any
    /// caller shown.
    /// </summary>
    IEnumerator DownloadBundle(WWW www) {
        yield return www; // wait for the bytes to be fully downloaded
        if (www.error == null) {
            yield return true;
        }
        else {
            yield return false;
        }
    }


    void Update() {

        if (!checkBundlesToHandle)
            return;

        bool bundleDOWNLOADS_DONE = false;
        downloadProgress = 0L;
        float procentDowloaded = 100f;
        // Finished bytes plus the expected share of the current bundle; with 30 MB done, a 20 MB
        // bundle at 0.5 and a 100 MB total, this gives 40 MB and a progress of 0.4.
        downloadProgress = downloadedBundlesSizeBytes + (long) (currentDownloadBundle.progress * currentDownloadSize);
        float progress = (float)downloadProgress / (float)allBundlesSizeBytes;

        // The pair counts as done only when both the description and the bundle have finished.
        if (currentDownloadBundle.isDone && currentDownloadDescription.isDone) {
            bundleDOWNLOADS_DONE = true;
        }

        // An error in either request abandons the pair and retries it, with no limit on retries.
        if (!string.IsNullOrEmpty(currentDownloadBundle.error) || !string.IsNullOrEmpty(currentDownloadDescription.error)) {
            checkBundlesToHandle = false;
            DownloadError(currentDownloadBundle.url, currentDownloadBundle.error);               
            return;
        }

        bundleDownloadAndUnpackProgressDelegate(BundleDownloaderState.Downloading, currentDownloadIndex, urllListCurrentlyDownloading.Count, progress, null);

        if (bundleDOWNLOADS_DONE) {
            checkBundlesToHandle = false;
            // Counts actual received bytes rather than the declared size, which is why an unpack
            // failure subtracts the same amount.
            downloadedBundlesSizeBytes += currentDownloadBundle.bytesDownloaded;
            // Bundles over 10,000,000 bytes get an extra Unpacking report, so the UI can show a
            // state while the large unzip runs.
            if (currentDownloadBundle.bytesDownloaded > 10000000)
                bundleDownloadAndUnpackProgressDelegate(BundleDownloaderState.Unpacking, currentDownloadIndex, urllListCurrentlyDownloading.Count, 0f, null);

            // Unpacking is handed to the Scheduler instead of running inside this Update call.
            Scheduler.Instance.AddTaskAtFrame(1, delegate {
                UnpackDownloadedBundle();
            });
        }
    }

    private void DownloadError(string url, string errorMsg) {
        checkBundlesToHandle = false;

        // Stops both download coroutines before disposing the requests, then schedules a fresh
        // attempt at the same index.
        StopAllCoroutines();
        currentDownloadBundle.Dispose();
        currentDownloadDescription.Dispose();
        currentDownloadBundle = null;
        currentDownloadDescription = null;
        for (int i = 0; i < itemsToDownload.Count; i++) {
            itemsToDownload[i] = null;
        }

        Scheduler.Instance.AddTaskAtFrame(1, delegate {
            DownloadSingleConfiguration(currentDownloadIndex);
        });
    }

    /// <summary>
    /// Builds an SFSAPIDownloadedBundle from the description text and the bundle bytes, unzips it
    /// and then moves to the next pair or finishes the run.
    /// </summary>
    private void UnpackDownloadedBundle() {
        checkBundlesToHandle = false;
        SFSAPIDownloadedBundle bundle = new SFSAPIDownloadedBundle(currentDownloadDescription.text, currentDownloadBundle.bytes);
        downloadedBundles.Add(bundle);
        // On failure the bundle is dropped, the byte count rolled back and Error reported; the
        // index does not advance and nothing here schedules a retry.
        if (bundle.Unpack() == false) {
            downloadedBundles.Remove(bundle);
            downloadedBundlesSizeBytes -= currentDownloadBundle.bytesDownloaded;
            currentDownloadBundle.Dispose();
            currentDownloadDescription.Dispose();
            bundleDownloadAndUnpackProgressDelegate(BundleDownloaderState.Error, currentDownloadIndex, urllListCurrentlyDownloading.Count, 0f, null);
            return;
        }

        currentDownloadBundle.Dispose();
        currentDownloadDescription.Dispose();
        currentDownloadBundle = null;
        currentDownloadDescription = null;
        // Large byte arrays have just been released, so a collection is forced before the next
        // pair is fetched.
        System.GC.Collect();
        currentBundlesSizeIndex++;
        currentDownloadIndex += 2;   //we need also files ending with desc                     

        // Ends once no full pair remains: with 6 URLs, after the third pair the index is 6, and 7
        // > 6 ends the run.
        if (currentDownloadIndex + 1 > urllListCurrentlyDownloading.Count) {
            // Copied first because BundleLoadingFinished clears downloadedBundles before the
            // Finished report would read it.
            List<SFSAPIDownloadedBundle> finishedBundles = new List<SFSAPIDownloadedBundle>(downloadedBundles);
            if (BundleLoadingFinished()) {
                bundleDownloadAndUnpackProgressDelegate(BundleDownloaderState.Finished, currentDownloadIndex, urllListCurrentlyDownloading.Count, 1f, finishedBundles);
                downloadedBundles.Clear();
            }
        }
        else {
            DownloadSingleConfiguration(currentDownloadIndex);
        }
    }

    /// <summary>
    /// Process downloaded bundles one by one
    /// </summary>
    /// <param name="index"></param>
    /// <param name="onFinish"></param>
    public void ProcessDownloadedBundle(int index, ActionDelegate onFinish) {
        // Walks the list recursively: each bundle's Process callback triggers the next index, and
        // onFinish runs once the index passes the end, including at once on an empty list.
        if (index > downloadedBundles.Count - 1) {
            if (onFinish != null)
                onFinish();
            return;
        }

        // The configuration ID continues from the recorded version; with CurrentBundleVersion 717,
        // index 0 gets 718 and index 1 gets 719.
        downloadedBundles[index].Process(delegate {
            unpackedBundles += 1;
            ProcessDownloadedBundle(index + 1, onFinish);
        }, SFSAPIData.CurrentBundleVersion + index + 1);
    }

    /// <summary>
    /// Finishes the download: restarts it if a newer version was announced meanwhile,
    /// otherwise stores the new bundle version and releases the downloaded data
    /// </summary>
    public bool BundleLoadingFinished() {
        // A version announced during the run makes this start a fresh run over the newly queued
        // URLs and return false, so no Finished report is sent.
        if (LastBundleVersionFinal != LastBundleVersionDownload) {
            DownloadAndUnpackAllBundles(bundleDownloadAndUnpackProgressDelegate);
            return false;
        }

        ApplicationSettings.Current.UnlockScreenSleep(this);
        // Needs at least one downloaded bundle; an empty list makes this index -1 and throws.
        LastConfigurationPath = downloadedBundles[downloadedBundles.Count - 1].ConfigurationPath;

        // Recording the version here makes HasNewBundlesToDownload false until the server
        // announces a higher one.
        SFSAPIData.CurrentBundleVersion = LastBundleVersionFinal;

        StopAllCoroutines();
        for (int i = 0; i < itemsToDownload.Count - 1; i++) {
            itemsToDownload[i].Dispose();
            itemsToDownload[i] = null; ;
        }

        for (int i = 0; i < downloadedBundles.Count; i++) {
            downloadedBundles[i] = null;
        }
        downloadedBundles.Clear();
        itemsToDownload.Clear();

        itemsToDownload = new List<WWW>();
        System.GC.Collect();
        return true;
    }

    /// <summary>
    /// Parse configuration files to get image lists
    /// From now on, ImageManager knows which images are in downloaded bundles
    /// </summary>
    /// <param name="onFinish"></param>
    public void ParseConfigurationFiles(ActionDelegate onFinish) {

        // Looks up the three manager objects; each must exist in the scene or the calls below
        // throw.
        AvatarManager managerAvatar = FindObjectOfType(typeof(AvatarManager)) as AvatarManager;
        SkillImageManager managerSkill = FindObjectOfType(typeof(SkillImageManager)) as SkillImageManager;
        CardImageManager managerCard = FindObjectOfType(typeof(CardImageManager)) as CardImageManager;

        // The big managers are refreshed with no callback and are not awaited; the skill, small
        // avatar and small card lists update one after another, and onFinish runs after the last.
        managerAvatar.BigAvatarManager.UpdateImageList(null);
        managerCard.BigImageManager.UpdateImageList(null);
        managerSkill.UpdateImageList(delegate {
            managerAvatar.SmallAvatarManager.UpdateImageList(delegate {
                managerCard.SmallImageManager.UpdateImageList(delegate {
                    if (onFinish != null)
                        onFinish();
                });
            });
        });
    }
    #endregion
    //----------------------------------------------------------------------------------------------------------------------
    #region files management
    //---------------------------------
    public static void DeletePersistentFolderBundlesAndConfiguration(string path) {
        // Throws if the folder does not exist, because GetFiles needs an existing directory.
        DirectoryInfo directory = new DirectoryInfo(path);
        FileInfo[] files = directory.GetFiles(); // getting all files

        foreach (FileInfo file in files) {
            // Deletes files whose names start with digits and a hyphen, such as 718-card.png, the
            // prefixed naming used for bundle images.
            Regex regex = new Regex(@"^[\d]+\-");
            if (regex.IsMatch(file.Name)) {
                File.Delete(file.FullName);
            }

            // Also deletes files whose names start with string-.
            Regex regex2 = new Regex(@"^string-");
            if (regex2.IsMatch(file.Name)) {
                File.Delete(file.FullName);
            }
        }

        // Remove configuration and MD5 files if exist
        string configurationPath = Path.Combine(path, MainParser.ConfigurationFileName);
        // The plain, encrypted and MD5 configuration files are each deleted only if present.
        string configurationEncryptedPath = Path.Combine(path, MainParser.ConfigurationEncryptedFileName);
        string configurationMD5Path = Path.Combine(path, MainParser.ConfigurationMD5FileName);
        if (File.Exists(configurationPath)) {
            File.Delete(configurationPath);
        }

        if (File.Exists(configurationEncryptedPath)) {
            File.Delete(configurationEncryptedPath);
        }

        if (File.Exists(configurationMD5Path)) {
            File.Delete(configurationMD5Path);
        }
    }

    /// <summary>
    /// Put here if needed the code that must be executed once per device - on app start up.
    /// </summary>
    public static void GlobalLaunchMigration() {
    }

    //---------------------------------
    #endregion
    //----------------------------------------------------------------------------------------------------------------------
    #endregion

}
