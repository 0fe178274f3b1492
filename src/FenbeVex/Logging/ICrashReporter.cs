/*
 * Declares a crash reporter that is initialised with a Unity logger and can subscribe to or
 * unsubscribe from Unity's log. It reports errors with stack traces, keeps and clears logs for the
 * current session, and raises OnOutOfDiskSpace.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Logging
{
    public interface ICrashReporter
    {
        event Action OnOutOfDiskSpace;
        void ReportError(string msg, string stacktrace);
        string GetLog();

        void SubscribeToUnityLog();
        void UnsubscribeFromUnityLog();

        void Init(UnityEngine.ILogger logger);

        void ClearCurrentSessionLogs();
        List<LogEntry> GetCurrentSessionLogs();

        /// <summary>
        /// Dispose is declared directly rather than inherited from IDisposable, so a using
        /// statement will not accept this interface type.
        /// </summary>
        void Dispose();
    }
}
