/*
 * Declares an injectable push notification provider with an enabled flag, set in Init or later,
 * and a TokenId string.
 */
using FenbeVex.IoC;

namespace FenbeVex.Core.Notifications.PushNotifications
{
    public interface IPushNotificationProvider : Injectable
    {
        void Init(bool notificationsEnabled);
        void SetNotificationsEnabled(bool enabled);
        string TokenId { get; }
    }
}
