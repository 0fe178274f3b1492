/*
 * Holds the report log as newline-separated text, plus the queue of errors awaiting upload, and
 * loads and saves them as two files. The JSON file carries the cap, the line count and the pending
 * errors. The log text is stored separately, and its line count is rebuilt on load.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using FenbeVex.FileStorageEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using Object = System.Object;

#endregion

namespace FenbeVex.Logging
{
    public class ReportFile : Injectable, IUtility
    {
        [JsonProperty(Order = 1)] public int maxEntries = Int32.MaxValue;
        /// <summary>
        /// Number of lines in logs; AddEntry keeps it in step and Load recomputes it.
        /// </summary>
        [JsonProperty(Order = 2)] public int entiesCount;
        [JsonProperty(Order = 3)] public List<LogEntry> errorsToSend;
        [JsonIgnore] private StringBuilder logs;
        [JsonIgnore] private List<LogEntry> currentSessionLogs;

        [JsonIgnore]
        public List<LogEntry> CurrentSessionLogs
        {
            get { return currentSessionLogs; }
        }

        private string logsPath;

        public ReportFile()
        {
            errorsToSend = new List<LogEntry>();
            currentSessionLogs = new List<LogEntry>();
            logs = new StringBuilder();
            entiesCount = 0;
        }

        public void AddEntry(LogEntry entry)
        {
            try
            {
                // The session list is not trimmed and grows with every entry.
                currentSessionLogs.Add(entry);

                // Drops the oldest lines from the front until there is room: with cap 500 and
                // count 500, one line goes, the count becomes 499, and the append brings it back
                // to 500.
                while (entiesCount >= maxEntries)
                {
                    int index = logs.ToString().IndexOf("\n", 0);
                    if (index >= 0)
                    {
                        logs = logs.Remove(0, index + 1);
                        entiesCount--;
                    }
                    else
                    {
                        // Text with no newline cannot be trimmed by lines, so the whole log is
                        // cleared.
                        entiesCount = 0;
                        logs = new StringBuilder();
                    }
                }

                entiesCount++;
                logs.AppendLine(entry.msg);
            }
            catch
            {
                // Any failure while trimming or appending discards the whole log text instead of
                // propagating.
                entiesCount = 0;
                logs = new StringBuilder();
            }
        }

        public ReportFile Load(string reportFile, string logFile, FileStorageManager fileStorage)
        {
            ReportFile a = null;

            string data = fileStorage.LoadText(reportFile, logsPath);
            // Returns a new object instead of filling this one, so callers must use the result.
            a = !string.IsNullOrEmpty(data) ? JsonConvert.DeserializeObject<ReportFile>(data) : new ReportFile();

            string log = fileStorage.LoadText(logFile, logsPath);
            log = string.IsNullOrEmpty(log) ? string.Empty : log;
            int entiesCountLocal = 0;
            if (log.Contains("\n"))
            {
                string[] arr2 = log.Split(new string[] {"\n"}, StringSplitOptions.None);
                // Counts the pieces separated by "\n"; e.g. "a\nb\n" gives 3.
                entiesCountLocal = arr2.Length;
            }
            else
            {
                // A log with no newline at all is discarded.
                log = string.Empty;
                entiesCountLocal = 0;
            }

            a.logs = new StringBuilder(log);
            a.entiesCount = entiesCountLocal;

            return a;
        }

        public void Save(string reportFile, string logFile, bool format, string log, string data,
            FileStorageManager fileStorageManager)
        {
            fileStorageManager.SaveText(reportFile, data, logsPath);
            fileStorageManager.SaveText(logFile, log, logsPath);
        }

        public string ToJson(bool formatted = false)
        {
            string data = JsonConvert.SerializeObject(this, formatted ? Formatting.Indented : Formatting.None);
            return data;
        }

        public string ToReadable()
        {
            return logs.ToString();
        }

        internal void ClearCurrentSessionLogs()
        {
            // Replaces the list, so lists handed out earlier keep their entries.
            currentSessionLogs = new List<LogEntry>();
        }
    }
}
