/*
 * Schedules local notifications on Android through Prime31's EtceteraAndroid plugin, grouping them
 * by group key and adding a summary notification per group. Init stores the enabled flag and the
 * device SDK level. ScheduleNotification then sends each item down one of two paths: on the KitKat
 * path later group members are folded into a single summary, and on the path for other levels
 * every member is scheduled plus one summary. Both paths share the id-to-key dictionary and the
 * per-group earliest delay, and after each scheduling they write the dictionary to PlayerPrefs.
 * ClearAllNotifications reloads it from there to cancel everything.
 */
using System.Linq;
using System.Collections.Generic;
using Hollywood.Managers;
using Prime31;
using FenbeVex.AndroidPermissionsSystem;
using UnityEngine;

namespace FenbeVex.Core.Notifications.LocalNotifications
{
    /// <summary>
    /// Класс для настройки локальных ПУШей на платформе Android.
    /// </summary>
    public class AndroidLocalNotificationProvider : ILocalNotificationProvider
    {
        /// <summary>
        /// Delays must be strictly greater than this many seconds; an item with secondsFromNow of
        /// 60 or less is dropped without being scheduled.
        /// </summary>
        private const int SECONDS_FROM_NOW_LIMIT = 60;
        private const string SUMMARY = "Summary";
        /// <summary>
        /// Android API level 19; ScheduleNotification compares for equality, so only this exact
        /// level takes the KitKat path.
        /// </summary>
        private const int KITKAT = 19;

        private bool notificationsEnabled;

        private int androidSDKint;

        /// <summary>
        /// Maps each id returned by EtceteraAndroid to the key it was scheduled under: the group
        /// key for an ordinary notification, SUMMARY plus the group key for a summary, or the
        /// item's own null or empty key when ungrouped.
        /// </summary>
        private Dictionary<int, string> scheduledNotifications = new Dictionary<int, string>();

        private Dictionary<string, int> scheduledNotifPerGroupkey = new Dictionary<string, int>();

        /// <summary>
        /// Earliest delay seen so far for each group key; a summary is scheduled with this value,
        /// so it uses the shortest delay known when it is built.
        /// </summary>
        private Dictionary<string, int> secondsFromNowPerGroupKey = new Dictionary<string, int>();

        private AndroidPermissionsManager permissionManager;

        IDictionary<int, string> ILocalNotificationProvider.ScheduledNotifications
        {
            get
            {
                return scheduledNotifications;
            }
        }

        IDictionary<string, int> ILocalNotificationProvider.ScheduledNotifPerGroupKey
        {
            get
            {
                return scheduledNotifPerGroupkey;
            }
        }

        /// <summary>
        /// Инициализация провайдера ПУШей для Android
        /// </summary>
        /// <param name="logger"> Кастомный логгер для отладочной информации </param>
        /// <param name="notificationsEnabled"> Флаг запуска таймера при поочередном открытии обновления и закрытии приложения </param>
        public void Init(ILogger logger, bool notificationsEnabled)
        {
            // Init must run before ScheduleNotification, because until it does the SDK level is 0
            // and the enabled flag is false, so nothing is scheduled. With notifications disabled
            // this call cancels everything saved in PlayerPrefs, which does not need the
            // permission manager created below.
            SetNotificationsEnabled(notificationsEnabled);
            permissionManager = new AndroidPermissionsManager();
            androidSDKint = permissionManager.GetAndroidSDKInt();
        }

        /// <summary>
        /// Настройки ПУШей
        /// </summary>
        /// <param name="notifications"> Настраиваемый ПУШ </param>
        public void ScheduleNotification(IList<LocalNotificationInGame> notifications)
        {
            if (androidSDKint == KITKAT)
            {
                foreach (var notification in notifications)
                {
                    ScheduleNotificationKitKat(notification);
                }
            }
            else
            {
                foreach (var notification in notifications)
                {
                    ScheduleNotifications(notification);
                }
            }
        }

        /// <summary>
        /// Метод, вызывающий Prime31 для создания ПУШа
        /// </summary>
        /// <param name="c"> Настраиваемый ПУШ </param>
        private int ScheduleNotificationInternal(AndroidNotificationConfig c)
        {
            // Copies the config into Prime31's configuration, adding the shared icon names and
            // colour constant, and returns the id EtceteraAndroid assigns; callers store that id
            // as the dictionary key.
            var notificationConfiguration = new AndroidNotificationConfiguration(c.requestCode, c.secondsFromNow, c.text, c.action, string.Empty, c.groupKey, c.isGroupSummary, AndroidNotificationConfig.smallIcon, AndroidNotificationConfig.bigIcon, AndroidNotificationConfig.color);
            var notificationId = EtceteraAndroid.scheduleNotification(notificationConfiguration);
            return notificationId;
        }

        /// <summary>
        /// Удаление всех ПУШей
        /// </summary>
        private void ClearAllNotificationsInternal()
        {
            EtceteraAndroid.cancelAllNotifications();
        }

        /// <summary>
        /// Отмена ПУШей по id
        /// </summary>
        /// <param name="id"> Id отменяемого ПУШа </param>
        private void ClearNotificationInternal(int id)
        {
            EtceteraAndroid.cancelNotification(id);
            ClearAllNotificationsInternal();
        }

        private void ScheduleNotificationKitKat(LocalNotificationInGame notification)
        {
            if (notificationsEnabled)
            {
                if (notification.secondsFromNow > SECONDS_FROM_NOW_LIMIT)
                {
                    AndroidNotificationConfig notificationConfig = null;
                    // Both lookups scan the dictionary values, so they detect any earlier item of
                    // this group and any summary already recorded for it.
                    var scheduledAnyGroupNotif = scheduledNotifications.Values.Contains(notification.groupKey);
                    var schedulesSummaryNotif = scheduledNotifications.Values.Contains(SUMMARY + notification.groupKey);
                    // Ungrouped items are scheduled alone with request code -1 and the
                    // group-summary flag set; no delay is stored for them in
                    // secondsFromNowPerGroupKey.
                    if (string.IsNullOrEmpty(notification.groupKey))
                    {
                        notificationConfig = new AndroidNotificationConfig(-1, notification.secondsFromNow, notification.text, notification.action, string.Empty, notification.groupKey, true);
                    }
                    else if (!scheduledAnyGroupNotif && !schedulesSummaryNotif)
                    {
                        // First item of a group: it is scheduled as an ordinary notification, and
                        // its delay starts the group's earliest-delay record.
                        notificationConfig = new AndroidNotificationConfig(-1, notification.secondsFromNow, notification.text, notification.action, notification.groupKey, notification.groupSummaryText, false);
                        secondsFromNowPerGroupKey[notification.groupKey] = notification.secondsFromNow;
                    }
                    else if (scheduledAnyGroupNotif && !schedulesSummaryNotif)
                    {
                        // The group has a member but no summary yet: take the request code of the
                        // recorded member (the last match if there are several, 0 if none) and
                        // reuse it for the summary.
                        var requestCode = 0;
                        foreach (var item in scheduledNotifications.Keys)
                        {
                            if (scheduledNotifications[item] == notification.groupKey)
                            {
                                requestCode = item;
                            }
                        }
                        // Keep the smaller delay. For example, a member at 3600 s followed by this
                        // item at 1800 s gives the summary 1800 s.
                        if (secondsFromNowPerGroupKey[notification.groupKey] > notification.secondsFromNow)
                        {
                            secondsFromNowPerGroupKey[notification.groupKey] = notification.secondsFromNow;
                        }
                        // The summary shows the group summary text, not the item's own text.
                        notificationConfig = new AndroidNotificationConfig(requestCode, secondsFromNowPerGroupKey[notification.groupKey], notification.groupSummaryText, notification.action, notification.groupKey, notification.groupSummaryText, true);
                        // Renames the caller's item so it is recorded below under SUMMARY plus the
                        // key, which sends the next item of this group to the following branch.
                        notification.groupKey = SUMMARY + notification.groupKey;
                    }
                    else if (schedulesSummaryNotif)
                    {
                        // A summary already exists: look up its request code the same way and
                        // rebuild the summary with the possibly smaller delay, so each further
                        // item only refreshes the summary.
                        var requestCode = 0;
                        foreach (var item in scheduledNotifications.Keys)
                        {
                            if (scheduledNotifications[item] == SUMMARY + notification.groupKey)
                            {
                                requestCode = item;
                            }
                        }
                        if (secondsFromNowPerGroupKey[notification.groupKey] > notification.secondsFromNow)
                        {
                            secondsFromNowPerGroupKey[notification.groupKey] = notification.secondsFromNow;
                        }
                        notificationConfig = new AndroidNotificationConfig(requestCode, secondsFromNowPerGroupKey[notification.groupKey], notification.groupSummaryText, notification.action, notification.groupKey, SUMMARY + notification.groupKey, true);
                        notification.groupKey = SUMMARY + notification.groupKey;
                    }
                    // Record the returned id under the possibly renamed key and persist the whole
                    // dictionary.
                    var notificationId = ScheduleNotificationInternal(notificationConfig);
                    scheduledNotifications[notificationId] = notification.groupKey;
                    SaveScheduledNotifications(scheduledNotifications);
                }
            }
        }

        private void ScheduleNotifications(LocalNotificationInGame notification)
        {
            if (notificationsEnabled)
            {
                if (notification.secondsFromNow > SECONDS_FROM_NOW_LIMIT)
                {
                    AndroidNotificationConfig notificationConfig = null;
                    var scheduledAnyGroupNotif = scheduledNotifications.Values.Contains(notification.groupKey);
                    var schedulesSummaryNotif = scheduledNotifications.Values.Contains(SUMMARY + notification.groupKey);
                    if (string.IsNullOrEmpty(notification.groupKey))
                    {
                        notificationConfig = new AndroidNotificationConfig(-1, notification.secondsFromNow, notification.text, notification.action, string.Empty, notification.groupKey, true);
                    }
                    else if (!scheduledAnyGroupNotif)
                    {
                        // First item of a group on other SDK levels: an ordinary notification that
                        // starts the earliest-delay record.
                        notificationConfig = new AndroidNotificationConfig(-1, notification.secondsFromNow, notification.text, notification.action, notification.groupKey, notification.groupSummaryText, false);
                        secondsFromNowPerGroupKey[notification.groupKey] = notification.secondsFromNow;
                    }
                    else
                    {
                        // Later members are always scheduled as their own ordinary notifications;
                        // the summary is extra.
                        notificationConfig = new AndroidNotificationConfig(-1, notification.secondsFromNow, notification.text, notification.action, notification.groupKey, notification.groupSummaryText, false);
                        if (secondsFromNowPerGroupKey[notification.groupKey] > notification.secondsFromNow)
                        {
                            secondsFromNowPerGroupKey[notification.groupKey] = notification.secondsFromNow;
                        }
                        // The summary is added once, when the second member arrives, using the
                        // earliest delay known then. For example, 3600 s then 1800 s gives a
                        // summary at 1800 s, and a third item at 900 s lowers the record but does
                        // not reschedule the summary.
                        if (!schedulesSummaryNotif)
                        {
                            var notificationConfigSummary = new AndroidNotificationConfig(-1, secondsFromNowPerGroupKey[notification.groupKey], notification.groupSummaryText, notification.action, notification.groupKey, notification.groupSummaryText, true);
                            var notificationIdSummary = ScheduleNotificationInternal(notificationConfigSummary);
                            scheduledNotifications[notificationIdSummary] = SUMMARY + notification.groupKey;
                        }
                    }
                    var notificationId = ScheduleNotificationInternal(notificationConfig);
                    scheduledNotifications[notificationId] = notification.groupKey;
                    SaveScheduledNotifications(scheduledNotifications);
                }
            }
        }

        /// <summary>
        /// Изменение флага, включающего настройку ПУШа
        /// </summary>
        /// <param name="enabled"> Флаг </param>
        public void SetNotificationsEnabled(bool enabled)
        {
            notificationsEnabled = enabled;
            // Disabling cancels every notification recorded in PlayerPrefs; enabling schedules
            // nothing by itself.
            if (!notificationsEnabled)
            {
                ClearAllNotifications();
            }
        }

        /// <summary>
        /// Удаление списка ПУШей
        /// </summary>
        public void ClearAllNotifications()
        {
            // Rebuilds the id list from PlayerPrefs so that notifications scheduled in an earlier
            // session can be cancelled too; saved entries are merged into the current dictionary.
            scheduledNotifications = LoadScheduledNotifications();
            if (scheduledNotifications != null)
            {
                foreach (var item in scheduledNotifications.Keys)
                {
                    ClearNotificationInternal(item);
                }
                // Empties the in-memory record after cancelling.
                scheduledNotifications.Clear();
            }
        }

        /// <summary>
        /// Заглушка
        /// </summary>
        public void ResetBadges()
        {

        }

        /// <summary>
        /// Загрузка списка ПУШей из их ключей и Id групп
        /// </summary>
        private Dictionary<int, string> LoadScheduledNotifications()
        {
            // PlayerPrefs returns 0 for a missing key, so when nothing is saved the loop is
            // skipped and the dictionary is returned unchanged.
            var count = PlayerPrefs.GetInt("NotificationCount");
            for (var i = 0; i < count; i++)
            {
                var requestCode = PlayerPrefs.GetInt($"{"Notification"}{i}");
                var groupKey = PlayerPrefs.GetString($"{"GroupKey"}{i}");
                // Entry i pairs the request code stored under Notification plus i with the key
                // stored under GroupKey plus i, as written by SaveScheduledNotifications.
                scheduledNotifications[requestCode] = groupKey;
            }
            return scheduledNotifications;
        }

        /// <summary>
        /// Сохранение списка ПУШей в их ключи и Id групп
        /// </summary>
        /// <param name="notifications"> Список ключей сохраняемых ПУШей </param>
        private void SaveScheduledNotifications(Dictionary<int, string> notifications)
        {
            // Keys and values are written in two passes with the same counter, which pairs them
            // correctly because a Dictionary enumerates Values in the same order as Keys. For
            // example, {5: daily, 7: Summarydaily} writes Notification0=5, GroupKey0=daily,
            // Notification1=7, GroupKey1=Summarydaily and NotificationCount=2.
            var count = 0;
            foreach (var item in notifications.Keys)
            {
                PlayerPrefs.SetInt($"{"Notification"}{count}", item);
                count++;
            }
            count = 0;
            foreach (var item in notifications.Values)
            {
                PlayerPrefs.SetString($"{"GroupKey"}{count}", item);
                count++;
            }
            var cnt = notifications.Count;
            // The count bounds what LoadScheduledNotifications reads, so slots above it left over
            // from a larger earlier save are ignored.
            PlayerPrefs.SetInt("NotificationCount", cnt);
        }
    }
}
