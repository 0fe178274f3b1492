/*
 * Notification kinds are numbered from 1, so the enum's default value of zero matches none of
 * them.
 */
namespace FenbeVex.Core.SocialSystem.Notifications
{
    public enum SocialNotificationType
    {
        CoopCooldown = 1,
        RewardsReminder,
        CoopReminder
    }
}
