using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from a fresh engine: the frame loop reset, a new home folder, the scenes registered as
    /// the start registers them, and the logs kept.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly List<string> Errors = new List<string>();

        protected EngineTest()
        {
            EngineHost.Reset();
            StandInSettings.ConsoleLog = false;
            StandInSettings.Platform = RuntimePlatform.LinuxPlayer;
            StandInSettings.Permissions = "granted";
            StandInSettings.Home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Application.logMessageReceived += OnLog;
            Player.Scenes.Register();
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(condition);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            EngineHost.Reset();
            try { Directory.Delete(StandInSettings.Home, true); } catch (IOException) { }
        }
    }
}
