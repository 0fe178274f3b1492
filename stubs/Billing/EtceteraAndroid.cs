// Stand-in for Prime31's Etcetera plug-in, its local notifications: it keeps what is scheduled and logs each one
// scheduled and cancelled (its delay and text) instead of showing it.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public int requestCode;
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string groupKey;
        public bool isGroupSummary;
        public string smallIcon;
        public string largeIcon;
        public int color;

        /// <summary>
        /// tickerText is taken but dropped here, so no ticker text reaches the stored configuration
        /// or the log, unlike the plug-in, whose configuration keeps it.
        /// </summary>
        public AndroidNotificationConfiguration(int requestCode, long secondsFromNow, string title, string subtitle, string tickerText, string groupKey, bool isGroupSummary, string smallIcon, string largeIcon, int color)
        {
            this.requestCode = requestCode;
            this.secondsFromNow = secondsFromNow;
            this.title = title;
            this.subtitle = subtitle;
            this.groupKey = groupKey;
            this.isGroupSummary = isGroupSummary;
            this.smallIcon = smallIcon;
            this.largeIcon = largeIcon;
            this.color = color;
        }
    }

    public static class EtceteraAndroid
    {
        // The scheduled notifications, by the id scheduleNotification answered.
        public static readonly Dictionary<int, AndroidNotificationConfiguration> Scheduled = new Dictionary<int, AndroidNotificationConfiguration>();
        static int lastId;

        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            Scheduled[++lastId] = config;
            Debug.Log($"[EtceteraAndroid] notification {lastId} scheduled in {config.secondsFromNow} s: \"{config.title}\" ({config.subtitle})");
            return lastId;
        }

        public static void cancelNotification(int notificationId)
        {
            AndroidNotificationConfiguration config;
            if (Scheduled.TryGetValue(notificationId, out config))
            {
                Scheduled.Remove(notificationId);
                Debug.Log($"[EtceteraAndroid] notification {notificationId} cancelled (in {config.secondsFromNow} s: \"{config.title}\")");
            }
        }

        public static void cancelAllNotifications()
        {
            foreach (var id in new List<int>(Scheduled.Keys))
            {
                cancelNotification(id);
            }
        }
    }
}
