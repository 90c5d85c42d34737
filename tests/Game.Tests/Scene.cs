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
        Directory.Delete(DataRoot, true);
    }
}
