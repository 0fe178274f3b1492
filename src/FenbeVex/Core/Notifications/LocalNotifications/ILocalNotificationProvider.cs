/*
 * Declares a local notification provider initialised with a logger and an enabled flag. It
 * schedules a list of in-game notifications, toggles or clears them, resets badges and exposes
 * what is scheduled.
 */
using System.Collections.Generic;
using Hollywood.Managers;
using UnityEngine;

namespace FenbeVex.Core.Notifications.LocalNotifications
{
    public interface ILocalNotificationProvider
    {
        void Init(ILogger logger, bool notificationsEnabled);
        void ScheduleNotification(IList<LocalNotificationInGame> notifications);
        void SetNotificationsEnabled(bool enabled);
        void ClearAllNotifications();
        void ResetBadges();
        /// <summary>
        /// One map is keyed by int id with string values; the next is keyed by group key string
        /// with int values.
        /// </summary>
        IDictionary<int, string> ScheduledNotifications { get; }
        IDictionary<string, int> ScheduledNotifPerGroupKey { get; }
    }
}
