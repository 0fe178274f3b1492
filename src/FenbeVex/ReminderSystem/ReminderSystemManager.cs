/*
 * Shows reminder popups as quests are collected. Init filters the configured reminders and
 * subscribes to quest model events. Each collected quest that is not Tappable advances the
 * counters of reminders whose starting quest has already been collected, and may show one popup.
 * The popup's yes and no buttons mark that reminder done, which stops its counting for good.
 * Counters and flags live in ReminderSystemModel, keyed by popup tag, and are written back through
 * SetReminderCommand. Uninit removes the listener that Init added.
 */
using System.Collections;
using FenbeVex.IoC.MCVS;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Game.Events;
using FenbeVex.Patterns;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Utilities;
using Hollywood.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.UI;
using UnityEngine;

namespace FenbeVex.ReminderSystem
{
    public class ReminderSystemManager : ISingleton, Injectable, IManager
    {
        [Inject] private PopUpManager popUpManager;
        [Inject] private ICommandExecutor commandExecutor;
        [Inject] private IStoreUrlUtility storeUrlUtility;
        [Inject] private IEventManager eventManager;
        [Inject] private ReminderSystemModel model;
        [Inject] private Config config;

        /// <summary>
        /// Only reminders with a popup ref, a popup and a starting quest are kept. It stays null
        /// when the config has none.
        /// </summary>
        private ReminderConfig[] reminders;
        /// <summary>
        /// The reminder whose popup was shown last. The button handlers and the delayed URL
        /// coroutine read it when they run, not when the popup opened.
        /// </summary>
        private ReminderConfig handlingReminder;

        public void Init()
        {
             reminders = config.Reminders;
            if (reminders != null)
            {
                reminders = reminders.FindAll(x =>
                    x.customPopupRef != null && x.customPopupRef.popUp != null && x.startingQuest != null).ToArray();
            }

            eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
        }

        private void QuestModelEventHandler(QuestModelEvent e)
        {
            QuestEngine.Models.QuestModel quest = e.quest;
            if (quest.State == QuestStateEnum.Collected && quest.config.type != QuestTypeEnum.Tappable)
            {
                CheckReminders(quest.config);
            }
        }

        /// <summary>
        /// The counter is taken modulo the configured interval, so that interval must be nonzero.
        /// Example with an interval of 3: collecting the starting quest sets canCount, and a count
        /// of 0 shows the popup at once and moves the count to 1. The count then shows the popup
        /// again at 3, 6 and so on.
        /// </summary>
        private void CheckReminders(QuestConfig quest)
        {
            if (reminders == null)
            {
                return;
            }

            bool foundReminder = false;
            foreach (ReminderConfig reminder in reminders)
            {
                ReminderValues values = model.Get(reminder.customPopupRef.popupTag);

                if (!values.done)
                {
                    if (quest == reminder.startingQuest)
                    {
                        values.canCount = true;
                    }

                    if (values.canCount)
                    {
                        // Because of foundReminder, at most one popup opens per collected quest.
                        // Later reminders still increment and store their counts.
                        if (!foundReminder && values.numberOfQuestsToRemind % reminder.numberOfQuestsToRemind == 0)
                        {
                            foundReminder = true;
                            handlingReminder = reminder;
                            HandleReminder();
                        }

                        values.numberOfQuestsToRemind++;
                        Set(reminder.customPopupRef.popupTag, values);
                    }
                }
            }
        }

        /// <summary>
        /// The button handlers are attached only when the shown popup is a StandardReminderPopUp;
        /// any other popup gets properties and handlers from neither.
        /// </summary>
        private void HandleReminder()
        {
            if (popUpManager.Show(handlingReminder.customPopupRef.popUp) is StandardReminderPopUp popUp)
            {
                popUp.SetProperties(handlingReminder.customPopupRef.popUpValues);
                popUp.yesButtonClicked += YesButtonClickedHandler;
                popUp.noButtonClicked += NoButtonClickedHandler;
                popUp.askLaterButtonClicked += AskLaterButtonClickedHandler;
            }
        }

        /// <summary>
        /// Sets done on the values object right away, but writes it through Set only inside the
        /// coroutine, just before the store URL opens.
        /// </summary>
        private void YesButtonClickedHandler()
        {
            if (handlingReminder != null)
            {
                ReminderValues values = model.Get(handlingReminder.customPopupRef.popupTag);
                values.done = true;

                if (!string.IsNullOrEmpty(storeUrlUtility.url))
                {
                    CoroutineExecutor.StartCoroutine(OpenURL(values));
                }
            }
        }

        /// <summary>
        /// Waits half a second, then stores the values and opens the store URL.
        /// </summary>
        private IEnumerator OpenURL(ReminderValues value)
        {
            yield return new WaitForSeconds(0.5f);
            Set(handlingReminder.customPopupRef.popupTag, value);
            Application.OpenURL(storeUrlUtility.url);
        }

        private void AskLaterButtonClickedHandler()
        {
            if (handlingReminder != null)
            {
            }
        }

        /// <summary>
        /// Marks the reminder done and stores it at once, so CheckReminders skips it from then on.
        /// </summary>
        public void NoButtonClickedHandler()
        {
            if (handlingReminder != null)
            {
                ReminderValues values = model.Get(handlingReminder.customPopupRef.popupTag);
                values.done = true;

                Set(handlingReminder.customPopupRef.popupTag, values);
            }
        }

        /// <summary>
        /// The command is built here, so Inject is called by hand to fill its model field before it
        /// executes.
        /// </summary>
        private void Set(string key, ReminderValues value)
        {
            var command = new SetReminderCommand(key, value);
            InjectableExtensions.Inject(command);
            commandExecutor.Execute(command);
        }

        public void Uninit()
        {
            eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
        }
    }
}
