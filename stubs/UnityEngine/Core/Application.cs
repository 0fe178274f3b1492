// Stand-in for the engine's Application: platform and folders come from StandInSettings; Quit ends the
// frame loop; OpenURL only logs the address.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event LowMemoryCallback lowMemory;

        // As in the engine, an exception thrown by a log handler doesn't reach the code that logged.
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            foreach (var handlers in new[] { logMessageReceivedThreaded, logMessageReceived })
            {
                if (handlers == null) continue;
                foreach (LogCallback handler in handlers.GetInvocationList())
                {
                    try { handler(condition, stackTrace, type); }
                    catch (Exception e) { if (StandInSettings.ConsoleLog) Console.Error.WriteLine("[log handler] " + e); }
                }
            }
        }

        public static RuntimePlatform platform { get { return StandInSettings.Platform; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isFocused { get { return !EngineHost.IsPaused; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Settable in this stub, while Unity's Application.version is read-only.
        /// </summary>
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get { return "com.example.game"; } }
        public static string bundleIdentifier { get { return identifier; } }
        public static string productName { get { return "Game"; } }
        public static string companyName { get { return "Game"; } }
        public static string unityVersion { get { return "2017.4.0f1"; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        static string Folder(string name) { var p = Path.Combine(StandInSettings.Home, name); Directory.CreateDirectory(p); return p; }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        /// <summary>
        /// Unlike Unity, where dataPath is the game's own data folder, this stub gives a folder
        /// under StandInSettings.Home, created on each read if missing, and unrelated to
        /// streamingAssetsPath.
        /// </summary>
        public static string dataPath { get { return Folder("data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(StandInSettings.DataFolder, "StreamingAssets"); } }

        /// <summary>
        /// Both overloads always give true here, while Unity gives false for a scene that isn't in
        /// the build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) { return true; }
        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return true; }

        public static void Quit() { Debug.Log("Application.Quit"); EngineHost.Quit(); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        internal static void RaiseLowMemory() { lowMemory?.Invoke(); }
    }
}
