/*
 * Serializable block of local notification settings, nested in GameConfig as
 * localNotificationConfig. Each notification kind pairs a text with an action string. The episode,
 * energy and quest kinds have no group summary text, while each romance, career and social kind
 * has one. Timing fields carry their unit in their name: days for the episode delays, the
 * ignored-interest delay and the coop quest reminder; minutes for the quest-expiry, date and
 * breakup lead times; hours for the romance cooldown and the rewards reminder.
 */
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace Hollywood.Configs
{
    [System.Serializable]
    public class LocalNotificationsConfig
    {
        [Header("Episode Notifications")]
        public string firstEpisodeAction;
        public string firstEpisodeText;
        public int firstEpisodeNotificationDelayDays;

        public string laterEpisodeAction;
        public string laterEpisodeText;
        public int laterEpisodeNotificationDelayDays;

        [Header("Energy Notification")]
        public string energyAction;
        public string energyFullText;

        [Header("Quest Notifications")]
        public string questAction;
        public string questFailTimerOverText;
        public string questWaitTimeOverText;
        public int questIsAboutToExpireTimeMinutes;
        public string questIsAboutToExpireText;
        public string questCooldownIsOverText;

        [Header("Romance Notifications")]
        public int dateAboutToStartMinutes;
        public string dateAboutToStartText;
        public string dateAboutToStartAction;
        public string groupSummaryDateAboutToStartText;

        public int breakupAboutToHappenMinutes;
        public string breakupAboutToHappenText;
        public string breakupAboutToHappenAction;
        public string groupSummaryBreakupAboutToHappenText;

        public int romanticInterestIgnoredDays;
        public string romanticInterestIgnoredText;
        public string romanticInterestIgnoredAction;
        public string groupSummaryRomanticInterestIgnoredText;
        public int romanceNotificationCooldownHours;

        [Header("Career Notifications")]
        public string jobReadyToCollectText;
        public string jobReadyToCollectAction;
        public string groupSummaryJobReadyToCollect;

        public string trainingReadyToCollectText;
        public string trainingReadyToCollectAction;
        public string groupSummaryTrainingReadyToCollect;

        [Header("Social Notifications")]
        public string coopCooldownOverText;
        public string coopCooldownOverAction;
        public string groupSummaryCoopCooldownOver;

        public string rewardsReminderText;
        public string rewardsReminderAction;
        public string groupSummaryRewardsReminderText;
        public int rewardsReminderHours;

        public string coopQuestReminderText;
        public string coopQuestReminderAction;
        public string groupSummaryCoopQuestReminder;
        public int coopQuestReminderDays;
    }
}
