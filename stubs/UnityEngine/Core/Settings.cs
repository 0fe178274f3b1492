// Stand-in for the engine's player settings: the values that a device or a build would give, read from
// environment variables (tests may set them from code).
using System;
using System.IO;

namespace UnityEngine
{
    public static class StandInSettings
    {
        static string Env(string name, string fallback)
        {
            var v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public static RuntimePlatform Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Env("GAME_PLATFORM", "LinuxPlayer"));
        public static string Home = Env("GAME_HOME", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-standin"));
        public static string DataFolder = Env("GAME_DATA", FindDataFolder());
        // The device's permissions: "granted" (already granted), "grant-on-request" (the user grants when asked)
        // or "denied" (the user refuses when asked).
        public static string Permissions = Env("GAME_PERMISSIONS", "granted");
        public static long FreeDiskBytes = long.Parse(Env("GAME_FREE_DISK_MB", "4096")) * 1024 * 1024;
        public static int AndroidSdkInt = int.Parse(Env("GAME_ANDROID_SDK", "28"));
        // The port on this machine where the backend stand-in listens; the device sends what the game addresses to
        // 127.0.0.1:8080 (the startup config's servers) there.
        public static int BackendPort = int.Parse(Env("GAME_BACKEND_PORT", "8080"));
        public static bool ConsoleLog = Env("GAME_CONSOLE_LOG", "1") != "0";
        public static float FrameStep = 1f / 30f;

        static string FindDataFolder()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (Directory.Exists(Path.Combine(dir.FullName, "data")) && File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
                        return Path.Combine(dir.FullName, "data");
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }
    }
}
