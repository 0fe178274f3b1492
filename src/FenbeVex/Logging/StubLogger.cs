/*
 * Implements Unity's ILogger with every logging call returning at once and every property
 * reporting logging as off. Assignments to the properties have no effect, so reading one back
 * always gives the fixed value. It fits where an ILogger is required but no output is wanted.
 */
using System;
using UnityEngine;

namespace FenbeVex.Logging
{
    /// <summary>
    /// 	Logger compatible with Unity's <c>ILogger</c> interface, which discards every message.
    /// </summary>
    public class StubLogger : ILogger
    {
        #region ILogger Members

        /// <summary>
        ///     Always reports <c>LogType.Log</c>; assignments are ignored.
        /// </summary>
        /// <value>The type of the filter log.</value>
        public LogType filterLogType
        {
            get { return LogType.Log; }
            set { }
        }

        /// <summary>
        ///     Always reports <c>false</c>; assignments are ignored.
        /// </summary>
        /// <value><c>true</c> if log enabled; otherwise, <c>false</c>.</value>
        public bool logEnabled
        {
            get { return false; }
            set { }
        }

        public ILogHandler logHandler
        {
            // Returns null whatever was assigned, so code that reads logHandler from this logger
            // must handle null.
            get { return null; }
            set { }
        }

        public bool IsLogTypeAllowed(LogType logType)
        {
            // Every type is reported as blocked, in line with logEnabled, so a caller that checks
            // first can skip building the message.
            return false;
        }

        #endregion

        #region ILogger IMPL

        public void Log(object message)
        {
        }

        public void Log(string tag, object message)
        {
        }

        public void Log(LogType logType, object message)
        {
        }

        public void Log(LogType logType, string tag, object message)
        {
        }

        public void Log(string tag, object message, UnityEngine.Object context)
        {
        }

        public void Log(LogType logType, object message, UnityEngine.Object context)
        {
        }

        public void Log(LogType logType, string tag, object message, UnityEngine.Object context)
        {
        }

        public void LogError(string tag, object message)
        {
        }

        public void LogError(string tag, object message, UnityEngine.Object context)
        {
        }

        /// <summary>
        /// The exception is ignored entirely, including its message and stack trace.
        /// </summary>
        public void LogException(Exception exception)
        {
        }

        public void LogException(Exception exception, UnityEngine.Object context)
        {
        }

        /// <summary>
        /// The format string is never applied, so arguments that would make string.Format throw
        /// raise nothing here, unlike in MZLogger.
        /// </summary>
        public void LogFormat(LogType logType, string format, params object[] args)
        {
        }

        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
        }

        public void LogWarning(string tag, object message)
        {
        }

        public void LogWarning(string tag, object message, UnityEngine.Object context)
        {
        }

        #endregion
    }
}
