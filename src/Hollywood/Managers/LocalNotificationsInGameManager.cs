/*
 * Keeps the device's scheduled local notifications in step with game state by discarding them all
 * and rebuilding the full set whenever something relevant changes. Init runs one rebuild at once,
 * then hooks UpdateAllLocalNotifications to episode changes, resource transactions, appointment
 * changes, quest events, time-model changes, career updates and the app pausing. Each rebuild
 * gathers notifications into notificationsToSchedule and hands the whole list to the provider in
 * one call: episode reminders, an energy notification, at most one per quest, one per pending
 * romantic appointment and up to two career ones. Separately, a countdown on the per-second tick
 * clears everything at a fixed interval, and resuming the app clears everything too.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using FenbeVex.Configs;
using FenbeVex.Core.Notifications.LocalNotifications;
using FenbeVex.Enums;
using FenbeVex.Game.CareerSystem;
using FenbeVex.Game.CareerSystem.Notifications;
using FenbeVex.Game.Events;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.RelationshipSystem;
using FenbeVex.RomanceSystem;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using Random = System.Random;

namespace Hollywood.Managers
{
    /// <summary>
    /// Dependencies arrive through the [Inject] fields, so Init must run after injection; every
    /// handler it registers calls straight into them.
    /// </summary>
    public class LocalNotificationsInGameManager : ISingleton, Injectable, IManager
    {
        [Inject] private RomanticAppointmentConfigCollection romanticConfig;
        [Inject] private RomanticAppointmentsViewModel romanticViewModel;
        [Inject] private TimeProviderModel timeModel;
        [Inject] private ILocalNotificationProvider notifications;
        [Inject] private IResourceUtils resourceUtils;
        [Inject] private GameConfig gameConfig;
        [Inject] private IQuestsModel questsModel;
        [Inject] private IGameResourceModel resources;
        [Inject] private ITimeProvider timeProvider;
        [Inject] private IRomanticAppointmentUtilis romanticHelper;
        [Inject] private IEventManager eventManager;
        [Inject] private IRomanceModel romanceModel;
        [Inject] private Config config;
        [Inject] private ICareerNotificationsModel careerNotificationsModel;

        /// <summary>
        /// Keys passed as the fourth constructor argument of LocalNotificationInGame, paired with a
        /// summary text as the fifth; every quest notification saying quests can be played again
        /// shares QUESTS_READY, while the about-to-expire one uses QUESTS_EXPIRED.
        /// </summary>
        private const string QUESTS_READY = "quests_ready";
        private const string QUESTS_EXPIRED = "quests_expired";
        private const string ROMANTIC_APP = "romantic_app";
        private const string CAREER_JOB_COLLECT = "career_job_collect";
        private const string CAREER_TRAINING_COLLECT = "career_training_collect";
        private const string ROMANCE_INTEREST_IGNORED = "romance_interest_ignored";
        private const string ROMANCE_BREAKUP = "romance_breakup";
        private const string ROMANCE_DATE = "romance_date";
        private const string SOCIAL_COOLDOWN = "social_cooldown";
        private const string SOCIAL_REWARD_REMINDER = "social_reward_reminder";
        private const string SOCIAL_COOP_REMINDER = "social_coop_reminder";

        /// <summary>
        /// Starting value of the countdown in ValidateNotifications, in whatever units
        /// OnSecondUpdate passes.
        /// </summary>
        private const float VALIDATION_INTERVAL = 20f;

        /// <summary>
        /// Replaced by a new list at the start of every rebuild, so it only holds the notifications
        /// of the most recent UpdateAllLocalNotifications call.
        /// </summary>
        private List<LocalNotificationInGame> notificationsToSchedule;

        private float validationTemp = VALIDATION_INTERVAL;


        public void Init()
        {
            // Runs one rebuild before subscribing so the current state is scheduled even if no
            // change event ever fires.
            UpdateAllLocalNotifications();

            // Each subscription below triggers a complete rebuild; nothing is updated
            // incrementally, and each call to Init adds another set of handlers and another helper
            // object.
            questsModel.StoryQuestModel.OnEpisodeChanged += UpdateAllLocalNotifications;

            resources.OnTransactionApplied +=
                _ =>
                {
                    UpdateAllLocalNotifications();
                };

            romanticViewModel.OnActiveAppointmentsChanged += () =>
            {
                UpdateAllLocalNotifications();
            };

            eventManager.AddListener<QuestModelEvent>(e =>
            {
                UpdateAllLocalNotifications();
            });

            timeModel.OnModelChanged += UpdateAllLocalNotifications;

            careerNotificationsModel.OnUpdate += () =>
            {
                UpdateAllLocalNotifications();
            };

            // The per-second tick only drives the clearing countdown; it does not rebuild
            // anything.
            timeProvider.OnSecondUpdate += ValidateNotifications;

            // A new GameObject carries the NotificationsHelper component, whose pause and resume
            // events are wired below.
            var helperGo = new GameObject();
            var helperControll = helperGo.AddComponent<NotificationsHelper>();

            // On pause the full set is rebuilt so it reflects the state at the moment the app
            // leaves the foreground; on resume every notification held by the provider is cleared.
            helperControll.OnPausedApplication += UpdateAllLocalNotifications;
            helperControll.OnResumedApplication += notifications.ClearAllNotifications;
        }

        /// <summary>
        /// Counts validationTemp down by f on each tick and, once it has gone below zero, clears
        /// every scheduled notification and restarts from VALIDATION_INTERVAL; it schedules nothing
        /// itself. Because the test is &gt;= 0, with f = 1 the value runs 20, 19, ..., 0, -1 and
        /// the clear happens on the 22nd tick.
        /// </summary>
        private void ValidateNotifications(float f)
        {
            if (validationTemp >= 0f)
            {
                validationTemp -= f;
            }
            else
            {
                notifications.ClearAllNotifications();
                validationTemp = VALIDATION_INTERVAL;
            }
        }

        /// <summary>
        /// Rebuilds the complete notification set from the current quests, energy, appointments and
        /// career state. The provider is cleared first and scheduled once at the end, so a
        /// notification disappears as soon as the state that produced it is gone.
        /// </summary>
        public void UpdateAllLocalNotifications()
        {
            notificationsToSchedule = new List<LocalNotificationInGame>();

            notifications.ClearAllNotifications();

            // Episode 1 gets the first-episode reminder and episodes above 2 get the later-episode
            // reminder; episode 2 and any value below 1 get neither.
            var currentEpisode = questsModel.StoryQuestModel.currentEpisodeId;

            if (currentEpisode == 1)
            {
                var firstEpisodeText = gameConfig.localNotificationConfig.firstEpisodeText;
                var firstEpisodeNotification = new LocalNotificationInGame(GetSeconds(gameConfig.localNotificationConfig.firstEpisodeNotificationDelayDays),
                    firstEpisodeText,
                    gameConfig.localNotificationConfig.firstEpisodeAction);

                notificationsToSchedule.Add(firstEpisodeNotification);
            }

            if (currentEpisode > 2)
            {
                var laterEpisodeText = gameConfig.localNotificationConfig.laterEpisodeText;
                var laterEpisodeNotification = new LocalNotificationInGame(GetSeconds(gameConfig.localNotificationConfig.laterEpisodeNotificationDelayDays),
                    laterEpisodeText,
                    gameConfig.localNotificationConfig.laterEpisodeAction);

                notificationsToSchedule.Add(laterEpisodeNotification);
            }

            var fullEnergyNotif = FullEnergyNotification();
            if (fullEnergyNotif != null)
            {
                notificationsToSchedule.Add(fullEnergyNotif);
            }

            // Each quest yields at most one notification: the branches are tested in order and
            // only the first whose condition matches is used, even if its inner check then adds
            // nothing.
            foreach (var quest in questsModel.AllQuests)
            {
                var questAction = gameConfig.localNotificationConfig.questAction;

                // A failed quest whose failure timer is still running is announced when that timer
                // ends; once the timer is over, a failed quest can fall through to the cooldown
                // branch instead.
                if (quest.State == QuestStateEnum.Failed && !quest.IsFailedTimerOver(timeProvider))
                {
                    var failTimerIsOver = gameConfig.localNotificationConfig.questFailTimerOverText;
                    var otherActivityTimerOverNotification = new LocalNotificationInGame(quest.GetFailedTimeLeft(timeProvider),
                        failTimerIsOver,
                        questAction,
                        QUESTS_READY,
                        "Quests are ready!");

                    notificationsToSchedule.Add(otherActivityTimerOverNotification);
                }
                else if (quest.State == QuestStateEnum.Accepted && !quest.IsWaitTimerOver(timeProvider))
                {
                    var waitTimeOverText = gameConfig.localNotificationConfig.questWaitTimeOverText;
                    var waitTimeOverNotification = new LocalNotificationInGame(
                        quest.GetWaitTimeLeft(timeProvider),
                        waitTimeOverText,
                        questAction,
                        QUESTS_READY,
                        "Quests are ready!");

                    notificationsToSchedule.Add(waitTimeOverNotification);
                }
                else if (quest.State == QuestStateEnum.Active && quest.SecondsLeft(timeProvider) > 0)
                {
                    // The warning fires that many minutes before expiry. For example, 3600 seconds
                    // left and a 15-minute setting give 900, so the notification is due in 2700
                    // seconds; with 900 seconds or less left, no warning is scheduled.
                    var aboutToExpireTime = gameConfig.localNotificationConfig.questIsAboutToExpireTimeMinutes * 60;
                    var showAboutToExpire = 0;

                    if (quest.SecondsLeft(timeProvider) - aboutToExpireTime > 0)
                    {
                        showAboutToExpire = quest.SecondsLeft(timeProvider) - aboutToExpireTime;

                        var aboutToExpireText = gameConfig.localNotificationConfig.questIsAboutToExpireText;
                        var aboutToExpireQuest = new LocalNotificationInGame(showAboutToExpire,
                            aboutToExpireText,
                            questAction,
                            QUESTS_EXPIRED,
                            "Quests will soon expire!");

                        notificationsToSchedule.Add(aboutToExpireQuest);
                    }
                }
                else if (quest.config.localCooldown != null && quest.config.localCooldown.active)
                {
                    // Other states can reach this branch too, such as an accepted quest whose wait
                    // timer is over, but only Collected and Failed quests get a notification for
                    // the end of their cooldown.
                    var cooldownValid = (quest.State == QuestStateEnum.Collected || quest.State == QuestStateEnum.Failed);
                    if (cooldownValid && quest.GetCoolDownTimeLeft(timeProvider) > 0)
                    {
                        var cooldownisOverText = gameConfig.localNotificationConfig.questCooldownIsOverText;
                        var cooldownOverNotification = new LocalNotificationInGame(quest.GetCoolDownTimeLeft(timeProvider),
                            cooldownisOverText,
                            questAction,
                            QUESTS_READY,
                            "Quests are ready!");

                        notificationsToSchedule.Add(cooldownOverNotification);
                    }
                }
            }

            // Appointments whose time has already run out are skipped; each remaining one gets its
            // own notification, with the translated appointment description inserted into the
            // translated template.
            var actives = romanticViewModel.GetActiveAppointments();
            foreach (var activeItem in actives)
            {
                var seconds = romanticHelper.TimeLeft(activeItem.Value);

                if (seconds <= 0)
                    continue;

                var descriptionText = romanticConfig.GetConfig(activeItem.Value).descriptionText.TextKey.Translate();
                var notificationText = string.Format("romanticappointment.localnotification.text".Translate(), descriptionText);
                var notification = new LocalNotificationInGame(seconds, notificationText, "Open the game", ROMANTIC_APP, "Romance Appointments are ready!");
                notificationsToSchedule.Add(notification);
            }

            // Regular jobs and training are looked up separately, so up to two career
            // notifications are added.
            var jobNotification = UpdateCareerJobNotification(CareerJobType.Regular);
            if (jobNotification != null)
            {
                notificationsToSchedule.Add(jobNotification);
            }

            var trainingNotification = UpdateCareerJobNotification(CareerJobType.Training);
            if (trainingNotification != null)
            {
                notificationsToSchedule.Add(trainingNotification);
            }

            notifications.ScheduleNotification(notificationsToSchedule);
        }

        /// <summary>
        /// Returns a notification due when energy has refilled, or null. For example, 4 of 50
        /// energy gives 0.08, at or below 0.1, so 46 points are missing and the delay is
        /// energyInterval * 46; 6 of 50 gives 0.12 and null is returned.
        /// </summary>
        private LocalNotificationInGame FullEnergyNotification()
        {
            LocalNotificationInGame notification = null;
            var energy = resourceUtils.GetValue(GameResourceEnum.Energy);
            var maxEnergy = resourceUtils.GetMaxEnergy();
            var nearlyFull = ((float) energy / (float) maxEnergy)  <= 0.1;

            if (nearlyFull)
            {
                var text = gameConfig.localNotificationConfig.energyFullText;
                var missingEnergy = maxEnergy - energy;
                var secondsToFull = gameConfig.energyInterval* missingEnergy;

                notification = new LocalNotificationInGame(secondsToFull,
                    text,
                    gameConfig.localNotificationConfig.energyAction);
            }

            return notification;
        }

        /// <summary>
        /// Builds the next career notification of the given type, or returns null when there is no
        /// model, no upcoming entry, or the entry's ReadyAt is not after the current timestamp.
        /// Training entries come from GetNextTrainingNotification and every other type from
        /// GetJobNotification; the delay is ReadyAt minus now, so ReadyAt 1000 at timestamp 400
        /// gives 600.
        /// </summary>
        private LocalNotificationInGame UpdateCareerJobNotification(CareerJobType type)
        {
            LocalNotificationInGame notification = null;

            if (careerNotificationsModel != null)
            {
                if (type == CareerJobType.Training)
                {
                    CareerNotification trainingNotification = careerNotificationsModel.GetNextTrainingNotification(
                        timeProvider.Timestamp);
                    if (trainingNotification != null)
                    {
                        var secondsLeft = trainingNotification.ReadyAt - timeProvider.Timestamp;

                        if (secondsLeft > 0)
                        {
                            string text = gameConfig.localNotificationConfig.trainingReadyToCollectText;
                            string action = gameConfig.localNotificationConfig.trainingReadyToCollectAction;
                            string description = gameConfig.localNotificationConfig.groupSummaryTrainingReadyToCollect;
                            notification = new LocalNotificationInGame(secondsLeft,
                                                            text,
                                                            action,
                                                            CAREER_TRAINING_COLLECT, 
                                                            description);
                        }
                    }
                }
                else
                { 
                    CareerNotification careerNotification = careerNotificationsModel.GetJobNotification(timeProvider.Timestamp);
                    if (careerNotification != null)
                    {
                        var secondsLeft = careerNotification.ReadyAt - timeProvider.Timestamp;

                        if (secondsLeft > 0)
                        {
                            string text = gameConfig.localNotificationConfig.jobReadyToCollectText;
                            string action = gameConfig.localNotificationConfig.jobReadyToCollectAction;
                            string description = gameConfig.localNotificationConfig.groupSummaryJobReadyToCollect;
                            notification = new LocalNotificationInGame(secondsLeft,
                                                            text,
                                                            action,
                                                            CAREER_JOB_COLLECT, 
                                                            description);
                        }
                    }
                }
            }

            return notification;
        }

        /// <summary>
        /// Converts whole days to seconds: 3 days gives 3 * 86400 = 259200. The product is an int,
        /// so counts above 24855 days overflow.
        /// </summary>
        int GetSeconds(int days)
        {
            return days * 24 * 60 * 60;
        }
    }
}
