// Stand-in for the Swrve SDK (SwrveComponent, SwrveSDK, IapRewards and the namespaces Swrve, Swrve.ResourceManager,
// Swrve.Messaging, Swrve.User): it records the events and user updates it is given and sends nothing, as no Swrve server is reached from here. The
// user resources come from the file swrve_resources.json of its data folder (Application.persistentDataPath), as
// {"resource id": {"attribute": "value"}}, and are none without it; the SDK hands them over (ResourcesUpdatedCallback)
// on its first frame after it has started.
using System;
using System.Collections.Generic;
using System.Globalization;
using Swrve.ResourceManager;
using UnityEngine;

/// <summary>The scene's Swrve object: its SDK is made with the component and initialised on Start.</summary>
public class SwrveComponent : MonoBehaviour
{
    private static SwrveComponent instance;

    /// <summary>The SwrveComponent of the scene, or null when there is none.</summary>
    public static SwrveComponent Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<SwrveComponent>();
            return instance;
        }
    }

    public SwrveSDK SDK = new SwrveSDK();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SDK.Init();
    }

    void Update()
    {
        SDK.HandOverResources();
    }
}

/// <summary>The Swrve SDK: events, purchases and user properties are accepted and dropped; resources come from
/// ResourceManager.</summary>
public partial class SwrveSDK
{
    /// <summary>True once the component has started the SDK.</summary>
    public bool Initialised;

    public SwrveResourceManager ResourceManager = new SwrveResourceManager();

    /// <summary>Called when the SDK has the user's resources (ResourceManager.UserResources).</summary>
    public Action ResourcesUpdatedCallback;

    private bool resourcesHandedOver;

    internal void Init()
    {
        Initialised = true;
    }

    /// <summary>Once started, reads the user's resources from the data folder and hands them over.</summary>
    internal void HandOverResources()
    {
        if (!Initialised || resourcesHandedOver) return;
        resourcesHandedOver = true;
        string file = System.IO.Path.Combine(Application.persistentDataPath, "swrve_resources.json");
        if (System.IO.File.Exists(file))
        {
            var resources = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(System.IO.File.ReadAllText(file));
            foreach (var resource in resources)
                ResourceManager.UserResources[resource.Key] = new SwrveResource(resource.Value);
        }
        if (ResourcesUpdatedCallback != null) ResourcesUpdatedCallback();
    }

    public void NamedEvent(string name, Dictionary<string, string> payload = null) { NamedEvents.Add(name); }

    public void UserUpdate(Dictionary<string, string> attributes) { UserUpdates.Add(new Dictionary<string, string>(attributes)); }

    public void Iap(int quantity, string productId, double productPrice, string currency) { }

    public void Iap(int quantity, string productId, double productPrice, string currency, IapRewards rewards) { }

    public void IapGooglePlay(string productId, double productPrice, string currency, string purchaseData, string dataSignature) { }

    public void IapGooglePlay(string productId, double productPrice, string currency, IapRewards rewards, string purchaseData, string dataSignature) { }

    /// <summary>Whether an in-app message is on screen: the stand-in shows none.</summary>
    public bool IsMessageDispaying() { return false; }
}

/// <summary>Items and currencies that an in-app purchase gives, reported with Iap.</summary>
public class IapRewards
{
    private readonly Dictionary<string, long> items = new Dictionary<string, long>();

    public void AddItem(string resourceName, long quantity)
    {
        items[resourceName] = items.TryGetValue(resourceName, out long had) ? had + quantity : quantity;
    }
}

namespace Swrve.ResourceManager
{
    /// <summary>The user's resources by id: each a set of named text attributes.</summary>
    public class SwrveResourceManager
    {
        public Dictionary<string, SwrveResource> UserResources = new Dictionary<string, SwrveResource>();

        /// <summary>The resource with this id, or null.</summary>
        public SwrveResource GetResource(string resourceId)
        {
            return UserResources.TryGetValue(resourceId, out SwrveResource resource) ? resource : null;
        }

        /// <summary>The attribute of the resource as T; defaultValue when the resource or the attribute is missing.</summary>
        public T GetResourceAttribute<T>(string resourceId, string attributeName, T defaultValue)
        {
            SwrveResource resource = GetResource(resourceId);
            return resource != null ? resource.GetAttribute(attributeName, defaultValue) : defaultValue;
        }
    }

    public class SwrveResource
    {
        public Dictionary<string, string> Attributes;

        public SwrveResource(Dictionary<string, string> attributes)
        {
            Attributes = attributes;
        }

        /// <summary>The attribute's text converted to T; defaultValue when the attribute is missing or empty.</summary>
        public T GetAttribute<T>(string attributeName, T defaultValue)
        {
            if (Attributes.TryGetValue(attributeName, out string value) && !string.IsNullOrEmpty(value))
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            return defaultValue;
        }
    }
}

namespace Swrve.Messaging
{
    /// <summary>One layout of an in-app message.</summary>
    public partial class SwrveMessageFormat
    {
        public SwrveMessage Message;
    }

    public class SwrveMessage
    {
        public string Name;
    }
}

// src imports Swrve.User and Swrve but takes no type from them: a namespace exists for the compiler only while some
// type is declared in it (Swrve has the ones below it).
namespace Swrve.User { internal static class NamespaceMarker { } }
