/*
 * Checks the start-up path of the game against a scene harness: building the start scene, the
 * loading overlay, asset loading by quality, reading build_config from a swappable resources
 * folder, and migrating stored data on first launch. Each class derives from SceneTest, and its
 * helpers (Engine, DataRoot, Application.persistentDataPath) supply frames and folders.
 * Resources.Folder and the BuildConfig values are static and outlive a test, so BuildConfigTests
 * puts them back in Dispose.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void StartCreatesTheSharedObjectsAndListsTheDialogsInOrder()
    {
        StartScene.Create();
        // Three frames let the new objects start up; any exception thrown meanwhile is collected
        // in Engine.Exceptions rather than failing at once.
        Engine.Frames(3);

        Assert.Empty(Engine.Exceptions);
        foreach (string name in new[] { "NotificationCenter", "HelpManager", "Alerts", "Voice", "Loading" })
            Assert.NotNull(GameObject.Find(name));
        Assert.False(PlayerBar.Instance.gameObject.activeSelf); // hidden until the game shows it
        Assert.Equal(new[] { "Window", "DialogBox", "PurchaseDialog", "InviteDialog" }, MainMenuManager.Instance.dialogs.Select(d => d.name));
        // The voice card camera must be the very menu camera object, not a copy.
        Assert.Same(MainMenuManager.Instance.MenuCamera, Voice.Instance.CardCamera);
        Assert.NotNull(BackgroundManager.Instance);
        Assert.Same(CardRemoteFiles.Manager, AssetBundleSoundManager.Instance.RemoteManager);
    }

    [Fact]
    public void LoadingShowsItsExecutorUntilEveryOwnerHidesIt()
    {
        StartScene.Create();
        object first = new object(), second = new object();
        Renderer background = GameObject.Find("Loading/Splash/Background").GetComponent<Renderer>();
        Assert.False(background.enabled);

        // The caption is cut at "[X]": the part before it goes to Text, and the value 0.456 times
        // 100 rounds to 46, which goes to ValueText with the trailing "%".
        Loading.Instance.Show(first, 0, Tuple.Create("Connecting [X]%", 0.456f));
        Loading.Instance.Show(second);
        Assert.True(background.enabled);
        Assert.Equal("Connecting ", GameObject.Find("Loading/Splash/Text").GetComponent<TextMesh>().text);
        Assert.Equal("46%", GameObject.Find("Loading/Splash/ValueText").GetComponent<TextMesh>().text);

        // Hiding keeps a count per owner: after the first owner leaves, the second still holds the
        // overlay open.
        Loading.Instance.Hide(first);
        Assert.True(Loading.Instance.IsEnabled);
        Loading.Instance.Hide(second);
        Assert.False(Loading.Instance.IsEnabled);
        Assert.False(background.enabled);
    }
}

public class AssetQualityTests : SceneTest
{
    [Fact]
    public void LoadFallsBackFromTheQualityFolderToTheCommonOne()
    {
        new GameObject("AssetQualityManager", typeof(AssetQualityInitializer), typeof(AssetQualityManager));

        // With the initializer present the quality defaults to Low, and "Components/Dialog" is
        // found in the common folder, since the Low folder has none.
        Assert.Equal(AssetQuality.Low, AssetQualityManager.Instance.Quality);
        GameObject dialog = AssetQualityManager.Instance.Load<GameObject>("Components/Dialog");
        Assert.Equal("Window", dialog.transform.GetChild(1).name);
        // A path found in neither folder gives null rather than throwing.
        Assert.Null(AssetQualityManager.Instance.Load<TextAsset>("Components/Missing"));
    }

    [Fact]
    public void WithoutAnInitializerNoCommonSourceIsUsed()
    {
        new GameObject("AssetQualityManager", typeof(AssetQualityManager));
        // Without the initializer the common folder is not searched, so the same path as above
        // gives null.
        Assert.Null(AssetQualityManager.Instance.Load<GameObject>("Components/Dialog"));
    }

}

public class BuildConfigTests : SceneTest
{
    [Fact]
    public void AMissingRequiredKeyFailsAndLaterValuesSplitOnTheFirstEquals()
    {
        string folder = Path.Combine(DataRoot, "Resources");
        Directory.CreateDirectory(folder);
        Resources.Folder = folder;
        File.WriteAllText(Path.Combine(folder, "build_config.txt"), "startingBundleVersion=7\nsmartfoxDebug=true\ndevelopmentBuild=false\nobbBuild=false\n");
        // This file lacks buildCounter, so reading it throws KeyNotFoundException.
        Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => BuildConfig.ReadFromFile());

        // "True" with a capital reads as false, and "branchName=a=b" yields "a", as the asserts
        // below expect.
        File.WriteAllText(Path.Combine(folder, "build_config.txt"), "startingBundleVersion=7\nbuildCounter=3\nsmartfoxDebug=True\ndevelopmentBuild=true\nobbBuild=false\nbranchName=a=b\n");
        Resources.Folder = folder;
        BuildConfig.ReadFromFile();
        Assert.Equal(7, BuildConfig.StartingBundleVersion);
        Assert.False(BuildConfig.SmartfoxDebug);
        Assert.True(BuildConfig.DevelopmentBuild);
        Assert.Equal("a", BuildConfig.BranchName);
    }

    [Fact]
    public void AFileWithWindowsLineEndingsReadsItsFlagsAndValues()
    {
        string folder = Path.Combine(DataRoot, "Resources");
        Directory.CreateDirectory(folder);
        // Windows line endings must not leave a trailing "\r" on a value, or "true" and the
        // address would not match.
        File.WriteAllText(Path.Combine(folder, "build_config.txt"), "startingBundleVersion=7\r\nbuildCounter=3\r\nsmartfoxDebug=true\r\ndevelopmentBuild=false\r\nobbBuild=false\r\nbalancerIP=127.0.0.1\r\n");
        Resources.Folder = folder;
        BuildConfig.ReadFromFile();
        Assert.True(BuildConfig.SmartfoxDebug);
        Assert.Equal("127.0.0.1", BuildConfig.BalancerIP);
    }

    /// <summary>The shipped build_config again, so that the tests after this one reach the server on this machine.</summary>
    public override void Dispose()
    {
        Resources.Folder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
        BuildConfig.ReadFromFile();
        base.Dispose();
    }
}

public class LaunchMigrationTests : SceneTest
{
    [Fact]
    public void FirstLaunchDeletesOldBundlesAndConfigurationOnce()
    {
        string data = Application.persistentDataPath;
        // Two names shaped like bundle files, the configuration file, and one unrelated file that
        // must survive.
        foreach (string name in new[] { "1024-avatar_big1.txt", "string-en.txt", MainParser.ConfigurationFileName, "keep.txt" })
            File.WriteAllText(Path.Combine(data, name), "x");
        SFSAPIData.CurrentBundleVersion = 2000;

        SFSAPIBundleDownloader.GlobalLaunchMigration();

        // After migration only the unrelated file and the saved PlayerPrefs.json remain, in
        // ordinal name order.
        Assert.Equal(new[] { "PlayerPrefs.json", "keep.txt" }, Directory.GetFiles(data).Select(Path.GetFileName).OrderBy(n => n, System.StringComparer.Ordinal));
        Assert.Equal(SFSAPIBundleDownloader.STARTING_BUNDLE_VERSION, SFSAPIData.CurrentBundleVersion);

        File.WriteAllText(Path.Combine(data, "1026-card_small1.txt"), "x");
        SFSAPIData.CurrentBundleVersion = 1026;
        // A second run at the current bundle version leaves newer files and the version as they
        // are, so the cleanup happens only once.
        SFSAPIBundleDownloader.GlobalLaunchMigration();
        Assert.True(File.Exists(Path.Combine(data, "1026-card_small1.txt")));
        Assert.Equal(1026, SFSAPIData.CurrentBundleVersion);
    }
}
