/*
 * Logs each message with its type, writing it to Unity's logger in the editor or to standard
 * output elsewhere, and passes it to OnMessageAdded subscribers. Every ILogger overload builds a
 * text and funnels it into LogMessage. LogMessage checks logEnabled, prefixes the log type,
 * captures a stack trace for types other than Log and Warning, and then calls InternalLog and the
 * subscriber dispatch, in that order. Context objects are accepted but never read.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Logging
{
    /// <summary>
    /// 	Logger fully compatible with Unity's <c>UnityEngine.ILogger</c> interface, and
    /// 	designed for ease of use and fast iteration time without sacrificing "production" quality.
    /// </summary>
    public class MZLogger : ILogger, Injectable
    {
        /// <summary>
        /// Backing delegate for OnMessageAdded; handlers receive the message without the type
        /// prefix, the stack trace and the log type.
        /// </summary>
        private Action<string, string, LogType> onMessageAdded;

        /// <summary>
        /// Read once in the constructor, so every message from this instance takes the same output
        /// path.
        /// </summary>
        private bool isEditor;

        /// <summary>
        /// 	Initializes a new instance of the <see cref="MZLogger"/> class.
        /// </summary>
        public MZLogger()
        {
            isEditor = Application.isEditor;
            logEnabled = true;
        }

        /// <summary>
        /// Custom accessors add and remove handlers with a CompareExchange retry loop, so
        /// concurrent subscriptions from several threads do not overwrite each other.
        /// </summary>
        public event Action<string, string, LogType> OnMessageAdded
        {
            add
            {
                Action<string, string, LogType> action = onMessageAdded;
                Action<string, string, LogType> action2;
                do
                {
                    action2 = action;
                    // If another thread changed onMessageAdded since it was read, CompareExchange returns
                    // that newer value and the loop retries combining against it.
                    action = System.Threading.Interlocked.CompareExchange(ref onMessageAdded, (Action<string, string, LogType>)Delegate.Combine(action2, value), action);
                } while (action != action2);
            }
            remove
            {
                Action<string, string, LogType> action = onMessageAdded;
                Action<string, string, LogType> action2;
                do
                {
                    action2 = action;
                    // Same retry as in add: the loop repeats until the removal is applied to the
                    // value actually stored.
                    action = System.Threading.Interlocked.CompareExchange(ref onMessageAdded, (Action<string, string, LogType>)Delegate.Remove(action2, value), action);
                } while (action != action2);
            }
        }

        #region ILogger Members

        public ILogHandler logHandler { get; set; }

        /// <summary>
        ///     When disabled, messages are neither written nor dispatched.
        /// </summary>
        /// <value><c>true</c> if log enabled; otherwise, <c>false</c>.</value>
        public bool logEnabled { get; set; }

        /// <summary>
        ///     MZLoggger sends logs to console. filterLogType is not used.
        /// </summary>
        /// <value>The type of the filter log.</value>
        public LogType filterLogType { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Every type passes; LogMessage gates only on logEnabled.
        /// </summary>
        public bool IsLogTypeAllowed(LogType logType)
        {
            return true;
        }

        #endregion

        #region Private utility methods

        private void LogMessage(LogType logType, string message)
        {
            if (logEnabled == false)
            {
                return;
            }

            // Example: LogWarning("Net", "timeout") arrives as "[Net] timeout" and becomes
            // "[Warning] [Net] timeout"; with an empty trace the written line is "[Warning] [Net]
            // timeout - ".
            var cookedMessage = String.Format("[{0}] {1}", logType, message);

            var stacktrace = "";
            // Plain logs and warnings get an empty trace; Error, Assert and Exception entries
            // carry the stack of the logging call.
            if (logType != LogType.Log && logType != LogType.Warning)
            {
                stacktrace = StackTraceUtility.ExtractStackTrace();
            }
            InternalLog(cookedMessage, stacktrace);
            // Subscribers are notified after the console write and receive the unprefixed message.
            onMessageAdded.Dispatch<string, string, LogType>(message, stacktrace, logType);
        }

        private void InternalLog(string message, string stacktrace)
        {
            if (isEditor)
            {
                // In the editor the line goes through Unity's own logger with a CONSOLE prefix, as
                // a plain Log entry whatever the original type was.
                Debug.unityLogger.Log(String.Format("CONSOLE: {0} - {1}", message, stacktrace));
            }
            else
            {
                var consoleMessage = message + " - " + stacktrace;
                Console.WriteLine(consoleMessage);
            }
        }

        #endregion

        #region ILogger IMPL

        public void Log(LogType logType, object message)
        {
            LogMessage(logType, string.Format("{0}", message));
        }

        public void Log(LogType logType, object message, UnityEngine.Object context)
        {
            LogMessage(logType, string.Format("{0}", message));
        }

        public void Log(LogType logType, string tag, object message)
        {
            LogMessage(logType, string.Format("[{0}] {1}", tag, message));
        }

        public void Log(LogType logType, string tag, object message, UnityEngine.Object context)
        {
            LogMessage(logType, string.Format("[{0}] {1}", tag, message));
        }

        public void Log(object message)
        {
            // A null message becomes an empty string here; the formatting overloads get the same
            // text because string.Format renders null arguments as empty.
            LogMessage(LogType.Log, message == null ? string.Empty : message.ToString());
        }

        public void Log(string tag, object message)
        {
            LogMessage(LogType.Log, string.Format("[{0}] {1}", tag, message));
        }

        public void Log(string tag, object message, UnityEngine.Object context)
        {
            Log(tag, message);
        }

        public void LogWarning(string tag, object message)
        {
            LogMessage(LogType.Warning, string.Format("[{0}] {1}", tag, message));
        }

        public void LogWarning(string tag, object message, UnityEngine.Object context)
        {
            LogWarning(tag, message);
        }

        public void LogError(string tag, object message)
        {
            var cookedMessage = (message == null ? string.Empty : message.ToString());
            LogMessage(LogType.Error, string.Format("[{0}] {1}", tag, cookedMessage));
        }

        public void LogError(string tag, object message, UnityEngine.Object context)
        {
            LogError(tag, message);
        }

        public void LogException(Exception e)
        {
            // The exception's message and its stack trace form the text, and because the type is
            // Exception, LogMessage also appends the trace captured at this call.
            LogMessage(LogType.Exception, e.Message + " - " + e.StackTrace);
        }

        public void LogException(Exception exception, UnityEngine.Object context)
        {
            LogException(exception);
        }

        public void LogFormat(LogType logType, string format, params object[] args)
        {
            // string.Format runs before the logEnabled check, so a malformed format string throws
            // even when logging is disabled.
            var message = string.Format(format, args);
            LogMessage(logType, message);
        }

        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            // The context argument is dropped; formatting matches the overload above.
            var message = string.Format(format, args);
            LogMessage(logType, message);
        }

        #endregion
    }
}
