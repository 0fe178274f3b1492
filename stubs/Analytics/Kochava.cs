// Stand-in for the Kochava tracker SDK: it keeps its configuration and records the events it is given; it sends nothing.
using System.Collections.Generic;

namespace Kochava
{
    /// <summary>
    /// Only None and Purchase are defined in these two enums; the SDK's own enums list more log
    /// levels and event types.
    /// </summary>
    public enum DebugLogLevel { None }

    public enum EventType { Purchase }

    public class Event
    {
        public readonly EventType eventType;
        public double price;
        public string currency;
        public string name;
        public double quantity;
        public string orderId;
        public string userId;

        public Event(EventType eventType)
        {
            this.eventType = eventType;
        }
    }

    public static class Tracker
    {
        public static bool Initialized { get; private set; }
        public static readonly List<Event> Events = new List<Event>();

        public static class Config
        {
            public static string AppGuid { get; private set; }
            public static DebugLogLevel LogLevel { get; private set; }
            public static bool AppLimitAdTracking { get; private set; }

            public static void SetAppGuid(string appGuid) { AppGuid = appGuid; }
            public static void SetLogLevel(DebugLogLevel level) { LogLevel = level; }
            public static void SetAppLimitAdTracking(bool limit) { AppLimitAdTracking = limit; }
        }

        public static void Initialize() { Initialized = true; }

        public static void SendEvent(Event kochavaEvent) { Events.Add(kochavaEvent); }
    }
}
