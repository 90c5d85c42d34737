/*
 * Abstract attribute base for quality sources: Initialize records that an attempt was made, then
 * delegates to DoInitialize.
 */
using System;

public abstract class AssetQualitySource : Attribute
{
    public bool WasTriedInitialized { get; private set; }

    public bool Initialize()
    {
        WasTriedInitialized = true;
        return DoInitialize();
    }

    protected AssetQualitySource()
    {
    }

    public abstract T Load<T>(string path) where T : UnityEngine.Object;
    public abstract bool DoInitialize();
}
