using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene and data folder for each test: the engine's scene, Time and Input are reset, and persistent data
/// (PlayerPrefs, downloads) starts empty.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string DataRoot = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Engine.Reset();
        Application.SetDataRoot(DataRoot);
        Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        // Kinesis posts go to this machine (a port that nothing listens on), never to the code's own endpoint.
        AWSSignatureV4_S3_Sample.Util.HttpHelpers.EndpointOverride = "http://127.0.0.1:9";
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        // The next test meets a server that knows no account, whichever test ran before.
        GameServer.Server.Start();
        Directory.Delete(DataRoot, true);
    }

    /// <summary>Taps the object's point through the menu camera, runs the frames of the touch, then framesAfter more.</summary>
    protected static void Tap(GameObject target, int framesAfter = 0)
    {
        Vector3 screen = MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(target.transform.position);
        Input.Tap(screen.x, screen.y);
        while (Input.HasQueuedInput) Engine.Frame();
        Engine.Frames(framesAfter);
    }

    /// <summary>
    /// For tests of the screens after the tutorial: the start gives a new device's player the tutorial book
    /// (FUF_BookMenu), which holds the loading screen through its entry animation. This closes the book and lets the
    /// loading screen go.
    /// </summary>
    protected static void LeaveTutorialBook()
    {
        // The start's login may take more frames on a busy machine: its first menu (the book or the city) ends it.
        for (int i = 0; i < 300 && MainMenuManager.Instance.TopMenu == null; i++) Engine.Frame();
        if (MainMenuManager.Instance.Menus.TryGetValue("FUF_BookMenu", out TouchMenuManager book) && book.IsActive)
        {
            MainMenuManager.Instance.CloseMenu("FUF_BookMenu");
            Loading.Instance.Hide(book.EventCallback);
        }
    }
}
