// Stand-in for the engine's device side: PlayerPrefs (kept in a JSON file under the persistent data folder), SystemInfo, Screen,
// QualitySettings, Input (no input device: nothing pressed), KeyCode, Event/EventType, Caching, CrashReport, StackTraceUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                var path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : null;
                    values = values ?? new Dictionary<string, object>();
                }
                return values;
            }
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        /// <summary>
        /// Every Set writes the whole dictionary to the file at once, whereas Unity keeps changes
        /// in memory until PlayerPrefs.Save or application quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }

    public static partial class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).Replace("-", "").ToLowerInvariant();
            }
        }

        public static string deviceModel { get { return "Stand-in " + RuntimeInformation.OSArchitecture; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static partial class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public partial class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRateUnbiased { get { return Vector3.zero; } }
    }

    // No pointer or keyboard here: clicks come through the EventSystems stand-in.
    public static partial class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();

        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Gyroscope gyro { get { return gyroscope; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public enum EventType
    {
        Repaint = 7,
        Layout = 8
    }

    public partial class Event
    {
        static readonly Event layoutEvent = new Event();

        public EventType type = EventType.Layout;

        public static Event current { get { return layoutEvent; } }

        /// <summary>
        /// This does nothing, so type stays Layout after a call, whereas Unity's Use sets the event
        /// type to Used.
        /// </summary>
        public void Use() { }
    }

    public static partial class Caching
    {
        public static bool ClearCache() { return true; }
    }

    // Reports of native crashes of an earlier run: there are none here.
    public sealed partial class CrashReport
    {
        public readonly DateTime time;
        public readonly string text;

        public static CrashReport[] reports { get { return new CrashReport[0]; } }
        public static void RemoveAll() { }
    }

    public static partial class StackTraceUtility
    {
        public static string ExtractStackTrace() { return new System.Diagnostics.StackTrace(1, true).ToString(); }
    }
}
