/*
 * Debug popup for trying out local notifications: toggles pick which notification kinds are built
 * with a delay of 120 or 180, and dropdowns pick quest states and romantic appointments. Init
 * fills the dropdowns and wires their change handlers, which copy the chosen state or appointment
 * into fields. When Schedule is pressed, the provider's ClearAllNotifications is called, one
 * Schedule* method per kind appends to a fresh list from those fields and the config texts, and
 * the whole list is handed to the provider in one call.
 */
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Managers;
using FenbeVex.Configs;
using FenbeVex.Core.Notifications.LocalNotifications;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace FenbeVex.QuateVel.View
{
    public class TestNotificationsPopup : PopupView
    {
        /// <summary>
        /// Paired per notification kind; in each pair the 2-minute toggle is checked first, so if
        /// both are on only the 120 value is used.
        /// </summary>
        [SerializeField]
        Toggle energy2Min;
        [SerializeField]
        Toggle energy3Min;
        [SerializeField]
        Toggle firstEP2Min;
        [SerializeField]
        Toggle firstEP3Min;
        [SerializeField]
        Toggle laterEP2Min;
        [SerializeField]
        Toggle laterEP3Min;
        [SerializeField]
        Toggle questA2Min;
        [SerializeField]
        Toggle questA3Min;
        [SerializeField]
        Toggle questB2Min;
        [SerializeField]
        Toggle questB3Min;
        [SerializeField]
        Toggle romanceA2Min;
        [SerializeField]
        Toggle romanceA3Min;
        [SerializeField]
        Toggle romanceB2Min;
        [SerializeField]
        Toggle romanceB3Min;
        [SerializeField]
        Toggle romanceC2Min;
        [SerializeField]
        Toggle romanceC3Min;
        /// <summary>
        /// questAState and questBState drive the quest flags, and romanceA, romanceB and romanceC
        /// drive the romanceVO fields, through the handlers registered in Init.
        /// </summary>
        [SerializeField]
        Dropdown questA;
        [SerializeField]
        Dropdown questB;
        [SerializeField]
        Dropdown questAState;
        [SerializeField]
        Dropdown questBState;
        [SerializeField]
        Dropdown romanceA;
        [SerializeField]
        Dropdown romanceB;
        [SerializeField]
        Dropdown romanceC;
        [SerializeField]
        Button scheduleButton;
        [SerializeField]
        Button closeButton;
        /// <summary>
        /// Filled by the injection framework; config and appointmentsModel are read in Init, so
        /// injection has to happen before Init runs.
        /// </summary>
        [Inject]
        ILocalNotificationProvider notificationProvider;
        [Inject]
        RomanticAppointmentsModel appointmentsModel;
        [Inject]
        Config config;
        [Inject]
        GameConfig gameConfig;
        [Inject]
        RomanticAppointmentConfigCollection romanticConfig;

        /// <summary>
        /// Quest A starts as Ready; quest B starts with both flags false, so quest B toggles add
        /// nothing until its state dropdown reports a change. After any change exactly one flag of
        /// the pair is true.
        /// </summary>
        bool questAIsReady = true;
        bool questAIsExpired;
        bool questBIsReady;
        bool questBIsExpired;

        /// <summary>
        /// Appointments whose descriptions go into the romance texts; set to the pool's first entry
        /// by SetRomanceOptions and replaced by the romance handlers.
        /// </summary>
        RomanticAppointmentVO romanceVOA;
        RomanticAppointmentVO romanceVOB;
        RomanticAppointmentVO romanceVOC;

        /// <summary>
        /// Passed as the fourth LocalNotificationInGame argument next to a title, so every quest or
        /// romance notification of one kind shares the same value.
        /// </summary>
        const string QUESTS_READY = "quests_ready";
        const string QUESTS_EXPIRED = "quests_expired";
        const string ROMANTIC_APP = "romantic_app";

        /// <summary>
        /// First constructor argument of every notification built here.
        /// </summary>
        const int TWO_MIN = 120;
        const int THREE_MIN = 180;

        /// <summary>
        /// Rebuilt on every Schedule click and read only within OnScheduleClickedHandler.
        /// </summary>
        List<LocalNotificationInGame> testNotifications;

        public override void Init()
        {
            base.Init();

            scheduleButton.onClick.AddListener(OnScheduleClickedHandler);
            closeButton.onClick.AddListener(OnCloseClickedHandler);

            // Each dropdown gets its own list; SetRomanceOptions runs three times here.
            questA.options = SetQuestOptions();
            questB.options = SetQuestOptions();
            questAState.options = SetQuestStateOptions();
            questBState.options = SetQuestStateOptions();
            romanceA.options = SetRomanceOptions();
            romanceB.options = SetRomanceOptions();
            romanceC.options = SetRomanceOptions();

            // Registered after the options are filled, so filling them never runs the handlers and
            // the defaults stay those from the field initialisers and SetRomanceOptions.
            questAState.onValueChanged.AddListener(QuestAStateValueChangedHandler);
            questBState.onValueChanged.AddListener(QuestBStateValueChangedHandler);

            romanceA.onValueChanged.AddListener(RomanceAValueChangedHandler);
            romanceB.onValueChanged.AddListener(RomanceBValueChangedHandler);
            romanceC.onValueChanged.AddListener(RomanceCValueChangedHandler);
        }

        private void Destroy()
        {

        }

        void OnScheduleClickedHandler()
        {
            notificationProvider.ClearAllNotifications();
            testNotifications = new List<LocalNotificationInGame>();

            // Append order is energy, first episode, later episode, quests A then B, romances A,
            // B, C; with no toggle on, an empty list is scheduled.
            ScheduleEnergyFullNotification();
            ScheduleFirstEPNotification();
            ScheduleLaterEPNotification();
            ScheduleQuestNotifications();
            ScheduleRomanticAppointmentNotifications();

            notificationProvider.ScheduleNotification(testNotifications);

            Debug.Log("Test Notifications were scheduled!");
        }

        /// <summary>
        /// Uses energyFullText with energyAction and adds nothing when neither energy toggle is on.
        /// The two episode methods below follow the same pattern with their own texts and actions.
        /// </summary>
        void ScheduleEnergyFullNotification()
        {
            LocalNotificationInGame notification = null;

            string text = gameConfig.localNotificationConfig.energyFullText;

            if (energy2Min.isOn)
            {
                notification = new LocalNotificationInGame(
                    TWO_MIN, text, gameConfig.localNotificationConfig.energyAction);
            }
            else if (energy3Min.isOn)
            {
                notification = new LocalNotificationInGame(
                    THREE_MIN, text, gameConfig.localNotificationConfig.energyAction);
            }

            if (notification != null)
            {
                testNotifications.Add(notification);
            }
        }

        void ScheduleFirstEPNotification()
        {
            string text = gameConfig.localNotificationConfig.firstEpisodeText;
            LocalNotificationInGame notification = null;

            if (firstEP2Min.isOn)
            {
                notification = new LocalNotificationInGame(
                    TWO_MIN, text, gameConfig.localNotificationConfig.firstEpisodeAction);
            }
            else if (firstEP3Min.isOn)
            {
                notification = new LocalNotificationInGame(
                    THREE_MIN, text, gameConfig.localNotificationConfig.firstEpisodeAction);
            }

            if (notification != null)
            {
                testNotifications.Add(notification);
            }
        }

        void ScheduleLaterEPNotification()
        {
            string text = gameConfig.localNotificationConfig.laterEpisodeText;
            LocalNotificationInGame notification = null;

            if (laterEP2Min.isOn)
            {
                notification = new LocalNotificationInGame(
                    TWO_MIN, text, gameConfig.localNotificationConfig.laterEpisodeAction);
            }
            else if (laterEP3Min.isOn)
            {
                notification = new LocalNotificationInGame(
                    THREE_MIN, text, gameConfig.localNotificationConfig.laterEpisodeAction);
            }

            if (notification != null)
            {
                testNotifications.Add(notification);
            }
        }

        /// <summary>
        /// Each quest slot yields at most one notification: the toggle picks 120 or 180 and the
        /// flags pick text, id and title. Example: questA3Min on with questAIsExpired set gives a
        /// 180 notification with questIsAboutToExpireText, QUESTS_EXPIRED and "Quests will soon
        /// expire!".
        /// </summary>
        void ScheduleQuestNotifications()
        {
            string textTimerOver = gameConfig.localNotificationConfig.questFailTimerOverText;
            string textTimerAboutToExpire = gameConfig.localNotificationConfig.questIsAboutToExpireText;

            LocalNotificationInGame notificationA = null;
            LocalNotificationInGame notificationB = null;

            if (questA2Min.isOn)
            {
                // Ready maps to questFailTimerOverText with QUESTS_READY; if neither flag is set,
                // no notification is made for this slot.
                if (questAIsReady)
                {
                    notificationA = new LocalNotificationInGame(
                            TWO_MIN, textTimerOver, gameConfig.localNotificationConfig.questAction, QUESTS_READY, "Quests are ready!");
                }
                else if (questAIsExpired)
                {
                    notificationA = new LocalNotificationInGame(
                        TWO_MIN, textTimerAboutToExpire, gameConfig.localNotificationConfig.questAction, QUESTS_EXPIRED, "Quests will soon expire!");
                }
            }
            else if (questA3Min.isOn)
            {
                if (questAIsReady)
                {
                    notificationA = new LocalNotificationInGame(
                        THREE_MIN, textTimerOver, gameConfig.localNotificationConfig.questAction, QUESTS_READY, "Quests are ready!");
                }
                else if (questAIsExpired)
                {
                    notificationA = new LocalNotificationInGame(
                        THREE_MIN, textTimerAboutToExpire, gameConfig.localNotificationConfig.questAction, QUESTS_EXPIRED, "Quests will soon expire!");
                }
            }

            // Same logic as quest A, using quest B's toggles and flags.
            if (questB2Min.isOn)
            {
                if (questBIsReady)
                {
                    notificationB = new LocalNotificationInGame(
                            TWO_MIN, textTimerOver, gameConfig.localNotificationConfig.questAction, QUESTS_READY, "Quests are ready!");
                }
                else if (questBIsExpired)
                {
                    notificationB = new LocalNotificationInGame(
                        TWO_MIN, textTimerAboutToExpire, gameConfig.localNotificationConfig.questAction, QUESTS_EXPIRED, "Quests will soon expire!");
                }
            }
            else if (questB3Min.isOn)
            {
                if (questBIsReady)
                {
                    notificationB = new LocalNotificationInGame(
                        THREE_MIN, textTimerOver, gameConfig.localNotificationConfig.questAction, QUESTS_READY, "Quests are ready!");
                }
                else if (questBIsExpired)
                {
                    notificationB = new LocalNotificationInGame(
                        THREE_MIN, textTimerAboutToExpire, gameConfig.localNotificationConfig.questAction, QUESTS_EXPIRED, "Quests will soon expire!");
                }
            }

            if (notificationA != null)
            {
                testNotifications.Add(notificationA);
            }

            if (notificationB != null)
            {
                testNotifications.Add(notificationB);
            }
        }

        /// <summary>
        /// Each romance slot uses the appointment held in its romanceVO field, so the selected
        /// dropdown entry decides the description text.
        /// </summary>
        void ScheduleRomanticAppointmentNotifications()
        {
            // The translated text is a format template: each slot fills {0} with its appointment's
            // translated description, e.g. "{0} awaits" with "Dinner" gives "Dinner awaits".
            string text = "romanticappointment.localnotification.text".Translate();

            LocalNotificationInGame notificationA = null;
            LocalNotificationInGame notificationB = null;
            LocalNotificationInGame notificationC = null;

            if (romanceA2Min.isOn)
            {
                // GetConfig is looked up only when a toggle for this slot is on, so a slot with
                // both toggles off never touches romanticConfig.
                var description = romanticConfig.GetConfig(romanceVOA).descriptionText.TextKey.Translate();
                var fullText = string.Format(text, description);

                // The action text and title are fixed strings here rather than config values.
                notificationA = new LocalNotificationInGame(TWO_MIN, fullText, "Open the game",
                                                            ROMANTIC_APP, "Romance Appointments are ready!");
            }
            else if (romanceA3Min.isOn)
            {
                var description = romanticConfig.GetConfig(romanceVOA).descriptionText.TextKey.Translate();
                var fullText = string.Format(text, description);

                notificationA = new LocalNotificationInGame(THREE_MIN, fullText, "Open the game",
                                                            ROMANTIC_APP, "Romance Appointments are ready!");
            }

            if (romanceB2Min.isOn)
            {
                var description = romanticConfig.GetConfig(romanceVOB).descriptionText.TextKey.Translate();
                var fullText = string.Format(text, description);

                notificationB = new LocalNotificationInGame(TWO_MIN, fullText, "Open the game",
                                                            ROMANTIC_APP, "Romance Appointments are ready!");
            }
            else if (romanceB3Min.isOn)
            {
                var description = romanticConfig.GetConfig(romanceVOB).descriptionText.TextKey.Translate();
                var fullText = string.Format(text, description);

                notificationB = new LocalNotificationInGame(THREE_MIN, fullText, "Open the game",
                                                            ROMANTIC_APP, "Romance Appointments are ready!");
            }

            if (romanceC2Min.isOn)
            {
                var description = romanticConfig.GetConfig(romanceVOC).descriptionText.TextKey.Translate();
                var fullText = string.Format(text, description);

                notificationC = new LocalNotificationInGame(TWO_MIN, fullText, "Open the game",
                                                            ROMANTIC_APP, "Romance Appointments are ready!");
            }
            else if (romanceC3Min.isOn)
            {
                var description = romanticConfig.GetConfig(romanceVOC).descriptionText.TextKey.Translate();
                var fullText = string.Format(text, description);

                notificationC = new LocalNotificationInGame(THREE_MIN, fullText, "Open the game",
                                                            ROMANTIC_APP, "Romance Appointments are ready!");
            }

            if (notificationA != null)
            {
                testNotifications.Add(notificationA);
            }
            if (notificationB != null)
            {
                testNotifications.Add(notificationB);
            }
            if (notificationC != null)
            {
                testNotifications.Add(notificationC);
            }
        }

        void OnCloseClickedHandler()
        {
            OkButtonClicked();
        }

        /// <summary>
        /// The cast holds because SetRomanceOptions fills this dropdown only with
        /// DataOption&lt;RomanticAppointmentVO&gt;; an option of another type would throw
        /// InvalidCastException.
        /// </summary>
        void RomanceAValueChangedHandler(int index)
        {
            var option = (DataOption<RomanticAppointmentVO>)romanceA.options[index];

            romanceVOA = option.data;
        }

        void RomanceBValueChangedHandler(int index)
        {
            var option = (DataOption<RomanticAppointmentVO>)romanceB.options[index];

            romanceVOB = option.data;
        }

        void RomanceCValueChangedHandler(int index)
        {
            var option = (DataOption<RomanticAppointmentVO>)romanceC.options[index];

            romanceVOC = option.data;
        }

        /// <summary>
        /// Ready and Expired set the flags as an exclusive pair; any other option string leaves
        /// them unchanged.
        /// </summary>
        void QuestAStateValueChangedHandler(int index)
        {
            var option = (DataOption<string>)questAState.options[index];

            switch (option.data)
            {
                case "Ready":
                    questAIsReady = true;
                    questAIsExpired = false;
                    break;

                case "Expired":
                    questAIsReady = false;
                    questAIsExpired = true;
                    break;
            }
        }

        void QuestBStateValueChangedHandler(int index)
        {
            var option = (DataOption<string>)questBState.options[index];

            // Mirrors the quest A handler for quest B's flags.
            switch (option.data)
            {
                case "Ready":
                    questBIsReady = true;
                    questBIsExpired = false;
                    break;

                case "Expired":
                    questBIsReady = false;
                    questBIsExpired = true;
                    break;
            }
        }

        /// <summary>
        /// Labels each option with the quest's name and keeps the QuestConfig as its data, in
        /// AllQuestsOrdered order.
        /// </summary>
        List<Dropdown.OptionData> SetQuestOptions()
        {
            var options = new List<Dropdown.OptionData>();

            var allQuests = config.QuestCollection.AllQuestsOrdered;

            foreach (var quest in allQuests)
            {
                options.Add(new DataOption<QuestConfig>($"{quest.name}", quest));
            }

            return options;
        }

        /// <summary>
        /// The label and data strings have to match the cases in the quest state handlers.
        /// </summary>
        List<Dropdown.OptionData> SetQuestStateOptions()
        {
            var options = new List<Dropdown.OptionData>();

            options.Add(new DataOption<string>("Ready", "Ready"));
            options.Add(new DataOption<string>("Expired", "Expired"));

            return options;
        }

        /// <summary>
        /// Options are labelled by appointment id. Each call also resets all three romanceVO fields
        /// to the pool's first entry, matching the first option, so after Init's three calls the
        /// defaults are the first appointment.
        /// </summary>
        List<Dropdown.OptionData> SetRomanceOptions()
        {
            var options = new List<Dropdown.OptionData>();
            var appointmentsPool = appointmentsModel.appointmentsPool;

            foreach (var app in appointmentsPool)
            {
                string name = app.id;

                options.Add(new DataOption<RomanticAppointmentVO>(name, app));
            }

            // All three fields end up referencing the same first appointment until a romance
            // handler changes one.
            romanceVOA = appointmentsPool.First();
            romanceVOB = appointmentsPool.First();
            romanceVOC = appointmentsPool.First();

            return options;
        }
    }
}
