// Stand-in for Unity's Time, Debug, Screen and Application (UnityEngine): fixed-step time, logs to standard output,
// and folders that the host sets.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return time; } }
        public static float timeSinceLevelLoad { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static partial class Debug
    {
        public static void Log(object message) { Write("Log", message); }
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception.GetType().Name + ": " + exception.Message + " " + exception.StackTrace?.Split('\n')[0].Trim()); }

        /// <summary>One line each on standard output; line breaks inside a message are shown as " | ".</summary>
        private static void Write(string level, object message)
        {
            Console.Out.WriteLine(level + ": " + (message == null ? "Null" : message.ToString().Replace("\r", "").Replace("\n", " | ")));
        }
    }

    public static partial class Screen
    {
        /// <summary>The screen size in pixels: a setting of the stand-in.</summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }


    public static partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }


    public static partial class Application
    {
        private static string root;

        /// <summary>Gives the stand-in its folders: persistent data, streaming assets and data live under
        /// this folder. Without a call they live in a temporary folder.</summary>
        public static void SetDataRoot(string folder)
        {
            root = folder;
            Directory.CreateDirectory(persistentDataPath);
            Directory.CreateDirectory(streamingAssetsPath);
            Directory.CreateDirectory(temporaryCachePath);
            PlayerPrefs.Reload();
        }

        private static string Root
        {
            get
            {
                if (root == null) SetDataRoot(Path.Combine(Path.GetTempPath(), "game-data-" + Environment.ProcessId));
                return root;
            }
        }

        public static string persistentDataPath { get { return Path.Combine(Root, "persistent"); } }
        public static string streamingAssetsPath { get { return Path.Combine(Root, "StreamingAssets"); } }
        public static string dataPath { get { return Path.Combine(Root, "data"); } }
        public static string temporaryCachePath { get { return Path.Combine(Root, "cache"); } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static string loadedLevelName { get { return "Main"; } }

        /// <summary>Set when the game asks to quit; the host stops on it.</summary>
        public static bool QuitRequested { get; private set; }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
    }
}
