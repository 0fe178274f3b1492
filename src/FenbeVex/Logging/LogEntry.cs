/*
 * One log record as it is stored, saved to JSON and uploaded.
 */
namespace FenbeVex.Logging
{
    public class LogEntry
    {
        public CrashReporter.LogLevel level;
        public string msg;
        public string version;
    }
}
