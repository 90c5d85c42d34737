/*
 * Quality source backed by a LocalAssetBundle found by name in the static registry; any exception
 * while looking it up or loading it counts as failed initialization.
 */
using System;

public class AssetQualityBundle : AssetQualitySource
{
    public string BundleName { get; private set; }

    public AssetQualityBundle(string bundleName)
    {
        BundleName = bundleName;
    }
    
    public override T Load<T>(string path)
    {
        return LocalAssetBundle.Bundles[BundleName].Load<T>(path);
    }
    
    public override bool DoInitialize()
    {
        try
        {
            return LocalAssetBundle.Bundles[BundleName].LoadBundle();
        }
        catch (Exception)
        {
            return false;
        }
    }
}
