/*
 * Captures log messages into a rolling report file on disk and uploads error-level entries to a
 * remote logging service. Init hooks the logger's message event, starts a five-second save loop,
 * and loads the previous report, resending any errors still pending from earlier runs. Each
 * message goes through HandleLog, which drops immediate repeats, to Report, which formats it as
 * one line and appends it; errors within the cap are queued for upload and saved at once, while
 * other messages only mark the file for the save loop. Uploads wait until a startup config exists,
 * and only one upload coroutine runs at a time.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Core.Network;
using FenbeVex.Core.Tasks;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using GarraNex.Services;
using UnityEngine;
using Object = System.Object;

#endregion

namespace FenbeVex.Logging
{
    public class CrashReporter : ICrashReporter, Injectable, IUtility
    {
        /// <summary>
        /// Lower values are more severe, so a test such as level &lt;= ERROR selects FATAL and
        /// ERROR.
        /// </summary>
        public enum LogLevel
        {
            FATAL = 0x1,
            ERROR = 0x2,
            WARN = 0x3,
            INFO = 0x4,
            DEBUG = 0x5,
            ALL = 0xFF
        }

        [Inject] private FileStorageManager filestorage;
        [Inject] private ISerialTaskQueue serialTaskQueue;
        [Inject] private StartupConfigModel startupConfigModel;

        public event Action OnOutOfDiskSpace;

        /// <summary>
        /// Entries at this severity or higher get a stack trace and may be uploaded.
        /// </summary>
        private LogLevel ReportErrorLevel = LogLevel.ERROR;
        /// <summary>
        /// With DEBUG here, every named level except ALL is written to the file.
        /// </summary>
        private LogLevel ReportFileLogLevel = LogLevel.DEBUG;
        private MZLogger logger;
        /// <summary>
        /// Limits uploads to ten entries over the object's lifetime, including those pending from
        /// the previous run, because the counter is never lowered.
        /// </summary>
        private const int MAX_ERROR_LOGS = 10;
        private int errorLogCounter;
        private const float SEND_AGAIN_IN_SECONDS = 10f; // Connection error. Will try again in x sec.
        private const bool READABLE_FILE = false;
        private const int MAX_ENTRIES = 500;
        private const float SAVE_REPORTFILE_IN_SECONDS = 5f;
        public const string reportFile = "Report.mz";
        public const string logFile = "Report.log";
        private ReportFile file;
        /// <summary>
        /// Dirty flag read by SaveLoop; a finished save clears it only when no newer request has
        /// arrived.
        /// </summary>
        private bool bStartSave = false;
        /// <summary>
        /// Rises with each deferred save request; ExecuteSave compares it before and after writing.
        /// </summary>
        private int saveRequests;
        private CoroutineExecutor.CoroutineItem saveLoopCoroutine;
        private CoroutineExecutor.CoroutineItem sendErrorLogRoutine;
        private bool checkedForCrashReports;

        /// <summary>
        /// Covers each Unity LogType value.
        /// </summary>
        private Dictionary<LogType, LogLevel> mapping = new Dictionary<LogType, LogLevel>()
        {
            {LogType.Assert, LogLevel.ERROR},
            {LogType.Error, LogLevel.ERROR},
            {LogType.Exception, LogLevel.FATAL},
            {LogType.Log, LogLevel.INFO},
            {LogType.Warning, LogLevel.WARN}
        };

        public ReportFile File => file;

        public void Init(ILogger logger)
        {
            applicationVersion = Application.version;
            this.logger = logger as MZLogger;
            this.logger.OnMessageAdded += HandleLog;
            saveLoopCoroutine = CoroutineExecutor.StartCoroutine(SaveLoop());

            ReportFile fileLocal = new ReportFile();
            file = fileLocal.Load(reportFile, logFile, filestorage);
            // Overrides whatever cap was stored in the loaded JSON.
            file.maxEntries = MAX_ENTRIES;

            // The counter starts at the backlog size, so old unsent errors count against the cap.
            errorLogCounter = file.errorsToSend.Count;
            if (file.errorsToSend.Count > 0)
            {
                TrySendErrorLog();
            }
        }

        public void SubscribeToUnityLog()
        {
            if (this.logger != null)
            {
                this.logger.OnMessageAdded += HandleLog;
                this.logger.logEnabled = true;
            }
        }

        public void UnsubscribeFromUnityLog()
        {
            if (this.logger != null)
            {
                this.logger.OnMessageAdded -= HandleLog;
                this.logger.logEnabled = false;
            }
        }

        private LogLevel lastLogLevel;
        private string lastMsg;

        private void HandleLog(string logString, string stackTrace, LogType type)
        {
            LogLevel cur;
            mapping.TryGetValue(type, out cur);

            // Suppresses only back-to-back duplicates: "A","A","B","A" writes "A","B","A".
            if (lastLogLevel != cur || lastMsg != logString)
            {
                lastLogLevel = cur;
                lastMsg = logString;

                Report(cur, logString, stackTrace);
            }
        }

        private string applicationVersion;

        private void Report(LogLevel level, string msg, string stracktrace = "")
        {
            if (level <= ReportFileLogLevel)
            {
                // Keeps each entry on a single line, which ReportFile's line-based trimming relies
                // on.
                msg = msg.Replace("\n", "|br|");
                string time = TimeUtilities.GetDateTimeFormat();

                string resultString = $"[{level.ToString()}] {time} - {msg}";
                if (level <= ReportErrorLevel)
                {
                    // errorLogCounter here is the value before this entry is counted.
                    resultString += $" Error Count: {errorLogCounter} - {stracktrace} ";
                }

                var entry = new LogEntry()
                {
                    level = level,
                    msg = resultString,
                    version = applicationVersion
                };

                file.AddEntry(entry);

                // Once ten errors have been queued, further errors are still written to the file
                // but are neither uploaded nor saved at once.
                if (level <= ReportErrorLevel && errorLogCounter < MAX_ERROR_LOGS)
                {
                    errorLogCounter++;
                    file.errorsToSend.Add(entry);
                    TrySendErrorLog();
                    Save(true);
                }
                else
                {
                    Save(false);
                }
            }
        }

        private void TrySendErrorLog()
        {
            if (startupConfigModel.UsingStartupConfig == null)
            {
                // Removing the handler before adding it keeps a single subscription, however often
                // this runs before the config arrives.
                startupConfigModel.startupConfigChanged -= StartupConfigChangedHandler;
                startupConfigModel.startupConfigChanged += StartupConfigChangedHandler;
            }
            else
            {
                // Only one sending coroutine runs; errors added meanwhile are picked up when it
                // finishes and restarts.
                if (sendErrorLogRoutine == null)
                {
                    sendErrorLogRoutine = CoroutineExecutor.StartCoroutine(SendErrorLogEntries());
                }

                if (!checkedForCrashReports)
                {
                    checkedForCrashReports = true;
                    CheckForCrashes();
                }
            }
        }

        private void StartupConfigChangedHandler()
        {
            TrySendErrorLog();
        }

        private IEnumerator SendErrorLogEntries()
        {
            bool tryAgainIfConnectionIsBack = false;
            List<LogEntry> toRemove = new List<LogEntry>();
            // Iterates over a copy, so entries added while a request is in flight do not disturb
            // the loop.
            LogEntry[] entries = file.errorsToSend.ToArray();
            foreach (LogEntry entry in entries)
            {
                var service = new MZLibAjax();
                string versionString = $"[errorVersion:{entry.version ?? "unknown"}, currentVersion:{applicationVersion}]";
                // Messages longer than 3096 characters (4096 - 1000) are cut to their first 3096.
                string messageString = entry.msg.Length <= 4096 - 1000 ? entry.msg : entry.msg.Remove(4096 - 1000);
                // Sends the numeric level, e.g. ERROR as "2".
                string logLevel = ((int)entry.level).ToString();
                NetworkTask status = service.Log(logLevel, messageString, versionString);
                yield return status.networkYieldInstruction;

                if (status.success)
                {
                    toRemove.Add(entry);
                    Save(false);
                }
                else
                {
                    // Failed entries stay queued, and the loop still tries the remaining ones.
                    tryAgainIfConnectionIsBack = true;
                }
            }

            foreach (LogEntry e in toRemove)
            {
                file.errorsToSend.Remove(e);
            }

            if (toRemove.Count > 0)
            {
                Save(false);
            }

            // After any failure it waits ten seconds before trying again; otherwise it restarts at
            // once if new errors arrived during sending.
            if (tryAgainIfConnectionIsBack)
            {
                yield return new WaitForSeconds(SEND_AGAIN_IN_SECONDS);
                sendErrorLogRoutine = null;
                TrySendErrorLog();
            }
            else if (file.errorsToSend.Count > 0)
            {
                sendErrorLogRoutine = null;
                TrySendErrorLog();
            }
            else
            {
                sendErrorLogRoutine = null;
            }

        }

        private void Save(bool forceSyncExecution)
        {
            if (forceSyncExecution)
            {
                // Error entries are written at once instead of waiting for the next save tick.
                ExecuteSave(true);
            }
            else
            {
                bStartSave = true;
                saveRequests++;
            }
        }

        private IEnumerator SaveLoop()
        {
            while (true)
            {
                yield return new WaitForSeconds(SAVE_REPORTFILE_IN_SECONDS);
                if (bStartSave)
                {
                    ExecuteSave(false);
                }
            }
        }

        private void ExecuteSave(bool forceSyncExecution)
        {
            // Example: the snapshot is 3; if another deferred request raises saveRequests to 4
            // while the write runs, bStartSave stays true and the next tick saves again.
            int requestsAtSnapshot = saveRequests;
            // Both strings are built by the caller before the task runs, so the task writes this
            // snapshot.
            string data = file.ToJson(false);
            string log = file.ToReadable();

            if (CheckDiskSpace(data, log))
            {
                var t = new Task(() =>
                {
                    this.file.Save(reportFile, logFile, false, log, data, filestorage);
                    if (saveRequests == requestsAtSnapshot)
                    {
                        bStartSave = false;
                    }
                });

                if (forceSyncExecution)
                {
                    // Runs the task directly rather than through the serial queue.
                    t.Execute();
                }
                else
                {
                    this.serialTaskQueue.Add(t);
                }
            }
        }

        private bool CheckDiskSpace(string data, string log)
        {
            // Compares free space with the combined character counts of the two strings; when
            // space is short, the save is skipped and OnOutOfDiskSpace is raised.
            if (filestorage.GetFreeDiskspace() < (ulong) data.Length + (ulong) log.Length)
            {
                OnOutOfDiskSpace.Dispatch();
                return false;
            }

            return true;
        }

        private void CheckForCrashes()
        {
            string crashLog = GetCrashLog();
            if (crashLog != null)
            {
                // Only notes that crash reports exist; their text is not uploaded here.
                logger.Log("error reports available, wait to send them later");
            }
        }

        public static string GetCrashLog()
        {
            StringBuilder report = null;
            var reports = CrashReport.reports;
            if (reports != null && reports.Length > 0)
            {
                report = new StringBuilder();
                report.AppendLine("--- CrashReports ");
                report.AppendLine(
                    "------------------------------------------------------------------------------");
                foreach (var crashReport in reports)
                {
                    report.AppendLine("--- REPORT TIME: " + crashReport.time + " ---");
                    report.AppendLine(crashReport.text);
                }

                report.AppendLine(
                    "------------------------------------------------------------------------------");
                report.AppendLine("--- End CrashReports ");
            }

            // Null when Unity holds no crash reports.
            return report == null ? null : report.ToString();
        }

        public string GetLog()
        {
            return File.ToReadable();
        }

        public void ClearCurrentSessionLogs()
        {
            File.ClearCurrentSessionLogs();
        }

        public List<LogEntry> GetCurrentSessionLogs()
        {
            // Returns the live list; ClearCurrentSessionLogs swaps in a new list rather than
            // emptying this one.
            return File.CurrentSessionLogs;
        }

        public void Dispose()
        {
            if (logger != null)
            {
                logger.OnMessageAdded -= HandleLog;
            }

            if (saveLoopCoroutine != null)
            {
                // Stops the periodic save loop.
                CoroutineExecutor.StopCoroutine(saveLoopCoroutine);
            }
        }

        public void ReportError(string msg, string stacktrace)
        {
            // Entry point for errors reported directly rather than through the logger; they go
            // through the same cap and upload path.
            this.Report(LogLevel.ERROR, msg, stacktrace);
        }
    }
}
