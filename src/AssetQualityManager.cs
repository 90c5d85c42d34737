/*
 * Chooses one asset quality level at startup and serves loads from it, falling back to a common
 * source and then to an emergency quality. Each AssetQuality enum member gets its source from an
 * AssetQualitySource attribute on that member. An AssetQualityInitializer on the same GameObject
 * supplies the common source, the starting quality and the fallback order. Sources are tried until
 * one initializes or all have been tried. The component survives scene loads and exposes itself
 * through Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AssetQualityManager : MonoBehaviour
{
    private Dictionary<AssetQuality, AssetQualitySource> sources = new Dictionary<AssetQuality, AssetQualitySource>();

    private AssetQualitySource commonSource;

    public bool UseEmergencyQuality = true;

    public AssetQuality EmergencyQuality;

    public static AssetQualityManager Instance {get; private set;}

    public AssetQuality Quality { get; private set; }
    
    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        
        MakeSourcesList();
        InitializeQuality();
    }
    
    public T Load<T>(string path) where T : UnityEngine.Object
    {
        // A miss at the current quality tries the common source, then EmergencyQuality if
        // UseEmergencyQuality is set; the first non-null result wins.
        T result = Load<T>(Quality, path);
        
        if (result == null)
        {
            result = LoadCommon<T>(path);
        }

        if (result == null && UseEmergencyQuality)
        {
            result = Load<T>(EmergencyQuality, path);
        }

        return result;
    }

    private void MakeSourcesList()
    {
        foreach (AssetQuality quality in Enum.GetValues(typeof(AssetQuality)))
        {
            // Reads attributes off the enum member's field, e.g. Low decorated with
            // [AssetQualityDirectory("Low")]; members without one get no source and load nothing.
            object[] attributes = quality.GetType().GetMember(quality.ToString())[0].GetCustomAttributes(typeof(AssetQualitySource), false);

            if (attributes.Length == 0)
            {
                continue;
            }
            
            AssetQualitySource source = attributes[0] as AssetQualitySource;
            
            sources.Add(quality, source);
        }
    }

    private void InitializeQuality()
    {
        AssetQualityInitializer initializer = GetComponent<AssetQualityInitializer>();

        // Without an initializer, commonSource stays null and Quality keeps the enum's default
        // value.
        if (initializer == null)
        {
            return;
        }

        commonSource = initializer.GetCommonSource();

        RetrieveInitQuality(initializer);
    }

    private void RetrieveInitQuality(AssetQualityInitializer initializer)
    {
        Quality = initializer.GetInitialQuality();

        AssetQualitySource source = null;
        
        while (source == null)
        {
            source = sources.ContainsKey(Quality) ? sources[Quality] : null;

            // Initialize marks the source as tried. On failure the initializer picks another
            // quality, unless every source has been tried; in that case Quality stays at the last
            // failed level.
            if (!source.Initialize())
            {
                if (HasAllQualitiesFailed())
                {
                    InformInitializerAllQualitiesFailed(initializer);
                    return;
                }
                
                Quality = initializer.GetOtherQualityWhenInitializeFailed(Quality);
                source = null;
            }
        }
    }

    /// <summary>
    /// True when each registered source has had Initialize called, and also when there are no
    /// sources.
    /// </summary>
    private bool HasAllQualitiesFailed()
    {
        foreach (AssetQualitySource source in sources.Values)
        {
            if (!source.WasTriedInitialized)
            {
                return false;
            }
        }

        return true;
    }
    
    private void InformInitializerAllQualitiesFailed(AssetQualityInitializer initializer)
    {
        initializer.OnAllQualitiesInitializeFailed();
    }    

    private T Load<T>(AssetQuality quality, string path) where T : UnityEngine.Object
    {
        if (!sources.ContainsKey(quality))
        {
            return null;
        }
    
        return sources[quality].Load<T>(path);
    }
    
    private T LoadCommon<T>(string path) where T : UnityEngine.Object
    {
        if (commonSource == null)
        {
            return null;
        }
    
        return commonSource.Load<T>(path);
    }
}
