/*
 * Quality source loading from a Resources subfolder, so path ui/icon in Low loads Low/ui/icon;
 * initialization always succeeds.
 */
using UnityEngine;
 
public class AssetQualityDirectory : AssetQualitySource
{
    public string Directory { get; private set; }

    public AssetQualityDirectory(string dir)
    {
        Directory = dir;
    }

    public override T Load<T>(string path)
    {
        return Resources.Load(Directory+"/"+path) as T;
    }
    
    public override bool DoInitialize()
    {
        return true;
    }
}
