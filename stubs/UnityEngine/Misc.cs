// Stand-in for smaller parts of Unity (UnityEngine): attributes, audio, lights, asset bundles, the Android bridge,
// system information and key codes. They hold their values and do nothing else.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    /// <summary>Adding a component with this attribute adds the named components too.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    public partial class AudioClip : Object
    {
        public float length { get; set; }
    }

    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public void Play() { isPlaying = clip != null; }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { isPlaying = false; }
    }

    public partial class AudioListener : Behaviour
    {
    }

    public enum LightType { Spot, Directional, Point }

    public partial class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public LightType type { get; set; } = LightType.Point;
    }

    /// <summary>A bundle file read from disk. Bundles are the engine's own binary format: the stand-in opens
    /// an existing file and finds no assets in it.</summary>
    public partial class AssetBundle : Object
    {
        public static AssetBundle CreateFromFile(string path)
        {
            return System.IO.File.Exists(path) ? new AssetBundle { name = System.IO.Path.GetFileName(path) } : null;
        }
        public T LoadAsset<T>(string name) where T : Object { return null; }
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public sealed partial class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>The Java bridge of Android builds: there is no Java VM here, so every call throws.</summary>
    public partial class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw NoVm(className); }
        protected AndroidJavaObject() { }
        protected static Exception NoVm(string what) { return new AndroidJavaException("No Java VM in this stand-in: " + what); }
        public T Call<T>(string methodName, params object[] args) { throw NoVm(methodName); }
        public void Call(string methodName, params object[] args) { throw NoVm(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { if (plugin != null) return (T)plugin(methodName, args); throw NoVm(methodName); }
        public T Get<T>(string fieldName) { throw NoVm(fieldName); }
        public T GetStatic<T>(string fieldName) { throw NoVm(fieldName); }
        public void Dispose() { }
    }

    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { if (!Plugins.TryGetValue(className, out plugin)) throw NoVm(className); }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static partial class SystemInfo
    {
        public static string deviceModel { get { return "stand-in"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>One device a data folder: made at its first use and kept in the folder, so two games with two folders are two devices.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = System.IO.Path.Combine(Application.persistentDataPath, "device-id");
                if (!System.IO.File.Exists(path)) System.IO.File.WriteAllText(path, "stand-in-device-" + Guid.NewGuid().ToString("N"));
                return System.IO.File.ReadAllText(path);
            }
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, B = 98 }

    public partial class GUITexture : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
