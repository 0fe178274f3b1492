/*
 * Static helpers that convert between second counts, TimeSpans, Unix timestamps and display
 * strings. ToTimeSpan underlies GetTimeFormat and TimeFormatter's int overload, and ToTimestamp
 * and FromTimestamp convert against the same UTC epoch.
 */
using System;

namespace FenbeVex.Utilities.TimeUtils
{
    public static class TimeUtilities
    {
        public const string yyyyMMddFormat = "yyyyMMdd";
        public const string yyyyMMddHHmmssFormat = "yyyyMMdd-HHmmss";
        public const string yyyyMMddTimeFormat = "yyyy/MM/dd";
        /// <summary>
        /// Placeholders run backwards because GetTimeFormat passes seconds, minutes and hours in
        /// that order.
        /// </summary>
        private const string hoursFormat = "{2:00}:{1:00}:{0:00}";


        private static readonly DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static string GetDateTimeFormat()
        {
            return UnbiasedTime.UtcNow.ToShortDateString() + " " + UnbiasedTime.UtcNow.ToLongTimeString();
        }

        public static string GetTimeFormat(double time)
        {
            return GetTimeFormat((int)time);
        }

        public static string GetTimeFormat(int time)
        {
            var timeSpan = ToTimeSpan(time);
            // Uses the Hours component, so whole days are dropped: 90000 seconds prints 01:00:00.
            return string.Format(hoursFormat, timeSpan.Seconds, timeSpan.Minutes, timeSpan.Hours);
        }

        /// <summary>
        /// Splits seconds into parts, e.g. 3725 gives 1h 2m 5s. Hours may exceed 23, and negative
        /// input yields a zero span because every part is clamped at 0.
        /// </summary>
        public static TimeSpan ToTimeSpan(int time)
        {
            var hours = (int)Math.Max(0, Math.Floor(time / 60 / 60d));
            var minutes = (int)Math.Max(0, Math.Floor(time / 60d) - hours * 60d);
            var seconds = Math.Max(0, time % 60);
            return new TimeSpan(hours, minutes, seconds);

        }

        /// <summary>
        /// 3725 gives 1h 2m. With no whole hours the result starts with a space, e.g. " 2m", and
        /// under a minute it is empty.
        /// </summary>
        public static string GetShortTimeFormat(int time)
        {
            var hours = Math.Max(0, Math.Floor(time / 60 / 60d));
            var minutes = Math.Max(0, Math.Floor(time / 60d) - hours * 60d);
            string result = string.Empty;
            if (hours > 0)
            {
                result += string.Concat(hours, "h");
            }
            if (minutes > 0)
            {
                result += string.Concat(" ", minutes, "m");
            }
            return result;
        }

        /// <summary>
        /// Adds secondsOffset to the seconds since the epoch, then rounds to the nearest whole
        /// second.
        /// </summary>
        public static int ToTimestamp(this DateTime time,
            int secondsOffset = 0)
        {
            var timestampStart = time;
            var secondsSinceEpoch = (timestampStart - epochStart).TotalSeconds + secondsOffset;
            return (int)Math.Round(secondsSinceEpoch);
        }

        public static DateTime FromTimestamp(int timestamp)
        {
            var secondsSinceEpoch = epochStart.AddSeconds(timestamp);
            return secondsSinceEpoch;

        }

        public static string GetTimeString(TimeSpan ts)
        {
            var result = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds,
                ts.Milliseconds / 10);

            return result;
        }
    }
}
