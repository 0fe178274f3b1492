/*
 * Implements ILocalNotificationProvider with no behaviour: every method returns at once without
 * scheduling or cancelling anything. Both dictionary properties return null, so callers that read
 * them on this provider must handle null rather than an empty collection.
 */
using System.Collections.Generic;
using Hollywood.Managers;
using UnityEngine;

namespace FenbeVex.Core.Notifications.LocalNotifications
{
    public class DummyLocalNotificationsProvider : ILocalNotificationProvider
    {
        public void Init(ILogger logger, bool notificationsEnabled)
        {
        }

        public void ScheduleNotification(int secondsFromNow, string text, string action)
        {
        }

        public void ScheduleNotification(IList<LocalNotificationInGame> notifications)
        {
        }

        public void SetNotificationsEnabled(bool enabled)
        {
        }

        public void ClearAllNotifications()
        {
        }

        public void ResetBadges()
        {
        }

        IDictionary<int, string> ILocalNotificationProvider.ScheduledNotifications => null;

        IDictionary<string, int> ILocalNotificationProvider.ScheduledNotifPerGroupKey => null;
    }
}
