// Stand-in for the engine's Time: the frame loop moves it a fixed step a frame. The device clock (stand-in only) moves with it.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return StandInSettings.FrameStep * timeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get { return StandInSettings.FrameStep; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get { return time; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        internal static float levelLoadTime;
    }

    public static partial class EngineHost
    {
        static DateTime clockBase;

        // The device clock that the stand-ins give (UnbiasedTime): it moves with the frame loop's unscaled time, so
        // `wait 3600` passes an hour for the game's timers. It starts at the wall clock, or later where the last run on
        // this home left it (a device's clock does not go back).
        public static DateTime DeviceClock
        {
            get
            {
                if (clockBase == default(DateTime)) clockBase = ClockStart(DateTime.UtcNow);
                return clockBase.AddSeconds(Time.unscaledTime);
            }
        }

        static string ClockFile { get { return Path.Combine(StandInSettings.Home, "deviceclock"); } }

        static DateTime ClockStart(DateTime now)
        {
            long ticks;
            if (File.Exists(ClockFile) && long.TryParse(File.ReadAllText(ClockFile), out ticks) && ticks > now.Ticks) return new DateTime(ticks, DateTimeKind.Utc);
            return now;
        }

        // Keeps the device clock for the next run on this home (at quit), or carries it over a Reset's time at 0.
        static void KeepClock(bool toFile)
        {
            var clock = DeviceClock;
            if (toFile)
            {
                Directory.CreateDirectory(StandInSettings.Home);
                File.WriteAllText(ClockFile, clock.Ticks.ToString());
            }
            else clockBase = clock > DateTime.UtcNow ? clock : DateTime.UtcNow;
        }
    }
}
