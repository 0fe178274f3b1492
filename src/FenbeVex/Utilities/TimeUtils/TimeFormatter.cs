/*
 * Formats durations as short localizable strings that show the largest non-zero unit and the next
 * smaller one. Seven patterns are resolved once in the constructor. The int, TimeSpan and DateTime
 * overloads all reduce to the four-part formatTime, which picks a pattern by which unit is
 * non-zero.
 */
using System;
using FenbeVex.IoC;
using FenbeVex.Localization;

namespace FenbeVex.Utilities.TimeUtils
{
    public class TimeFormatter : Injectable, ITimeFormatter
    {
        private enum FormatIndex
        {
            HoursMinutes,
            MinutesSeconds,
            Seconds,
            Hours,
            Minutes,
            DaysHours,
            Days,
        }

        private struct FormatItem
        {
            public string localizationKey;
            public string defaultValue;
        }

        readonly ILocalizationManager localizationManager;
        /// <summary>
        /// Order must match FormatIndex, since formats is indexed by the enum's int value.
        /// </summary>
        readonly FormatItem[] FormatItems =
        {
            new FormatItem{ localizationKey = "time.hm", defaultValue = "{0}h {1}m" },
            new FormatItem{ localizationKey = "time.ms", defaultValue = "{0}m {1}s" },
            new FormatItem{ localizationKey = "time.s", defaultValue = "{0}s" },
            new FormatItem{ localizationKey = "time.h", defaultValue = "{0}h" },
            new FormatItem{ localizationKey = "time.m", defaultValue = "{0}m" },
            new FormatItem{ localizationKey = "time.dh", defaultValue = "{0}d {1}h" },
            new FormatItem{ localizationKey = "time.d", defaultValue = "{0}d" },
        };
        readonly string[] formats;

        public TimeFormatter()
        {
            formats = new string[FormatItems.Length];
            for (int i = 0; i < FormatItems.Length; i++)
            {
                var item = FormatItems[i];
                // The localized pattern is used only when localizationManager is non-null at this
                // point and its lookup returns something other than the key; otherwise the default
                // applies.
                formats[i] = localizedOrDefault(item.localizationKey, item.defaultValue);
            }
        }

        /// <summary>
        /// Prints hours, minutes, seconds and hundredths, e.g. 1:02:03.456 gives 01:02:03.45, and
        /// any whole days are dropped.
        /// </summary>
        public static string GetTimeFormat(TimeSpan ts)
        {
            return string.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds,
                ts.Milliseconds / 10);
        }

        public string formatTime(DateTime time, bool hideZero = false) => formatTime(time.Day, time.Hour, time.Minute, time.Second, hideZero);

        /// <summary>
        /// Days come from TotalDays truncated, so 1.5 days gives days 1 and hours 12.
        /// </summary>
        public string formatTime(TimeSpan timeSpan, bool hideZero = false) => formatTime((int)timeSpan.TotalDays, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, hideZero);

        public string formatTime(int seconds, bool hideZero = false)
        {
            // ToTimeSpan may build more than 24 hours, which TimeSpan carries into days: 90000
            // seconds becomes 25 hours, then 1 day 1 hour, printed 1d 1h.
            return formatTime(TimeUtilities.ToTimeSpan(seconds), hideZero);
        }

        public string formatTimeShort(int seconds)
        {
            return null;
        }

        /// <summary>
        /// hideZero drops a zero smaller unit: days 2, hours 0 gives 2d with hideZero and 2d 0h
        /// without it. When days, hours and minutes are all zero, only seconds show, e.g. 45s.
        /// </summary>
        public string formatTime(int days, int hours, int minutes, int seconds, bool hideZero = false)
        {
            string timestr;

            if (days > 0)
            {
                var index = hours != 0 || !hideZero
                    ? FormatIndex.DaysHours
                    : FormatIndex.Days;
                timestr = string.Format(formats[(int)index], days, hours);
            }
            else if (hours > 0)
            {
                var index = minutes != 0 || !hideZero
                   ? FormatIndex.HoursMinutes
                   : FormatIndex.Hours;
                timestr = string.Format(formats[(int)index], hours, minutes);
            }
            else if (minutes > 0)
            {
                var index = seconds != 0 || !hideZero
                    ? FormatIndex.MinutesSeconds
                    : FormatIndex.Minutes;
                timestr = string.Format(formats[(int)index], minutes, seconds);
            }
            else
            {
                timestr = string.Format(formats[(int)FormatIndex.Seconds], seconds);
            }

            return timestr;
        }

        private string localizedOrDefault(string key, string defaultValue)
        {
            if (localizationManager == null)
            {
                return defaultValue;
            }

            var format = localizationManager.Get(key);
            // A lookup that echoes the key back is treated as missing.
            return format == key ? defaultValue : format;
        }
    }
}
