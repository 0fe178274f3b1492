/*
 * Shows one-time startup popups, one at a time. Init reads the configured popups and keeps only
 * enabled entries with a complete popup reference and a quest condition. CheckConfigs queues each
 * kept entry whose popup tag has no checkpoint yet and whose quest is in the Collected state. Each
 * popup is shown only after the previous one is closed, because its close action records a
 * checkpoint for its tag and then shows the next queued entry. Init must run after injection,
 * since it reads config, questsModel and checkpointModel. currentStartupPopup carries the shown
 * entry from ShowPopup to PopupClosed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UI;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using FenbeVex.Configs;
using Hollywood.Configs;
using FenbeVex.IoC.MCVS;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.CheckpointSystem;
using FenbeVex.Utilities;

namespace FenbeVex.StartupPopupsSystem
{
    public class StartupPopupsManager : ISingleton, Injectable, IManager
    {
        [Inject]
        private PopUpManager popUpManager;
        [Inject]
        private IQuestsModel questsModel;
        [Inject]
        private ICommandExecutor commandExecutor;
        [Inject]
        private ICheckpointModel checkpointModel;
        [Inject]
        private Config config;

        StartupPopupConfig[] startupPopups;
        Queue<StartupPopupConfig> showingPopupsQueue;
        StartupPopupConfig currentStartupPopup;

        public void Init()
        {
            startupPopups = config.StartupPopups;

            if (startupPopups != null)
            {
                // Drops disabled entries and any entry missing a popup prefab, popup values, a
                // non-empty tag or a quest condition, so later steps can dereference these without
                // checks.
                startupPopups = startupPopups.FindAll (x => !x.disable && x.customPopupRef != null && x.customPopupRef.popUp != null &&  x.customPopupRef.popUpValues != null && !string.IsNullOrEmpty(x.customPopupRef.popupTag) && x.questCondition != null).ToArray();
            }

            showingPopupsQueue = new Queue<StartupPopupConfig> ();
            CheckConfigs ();
        }

        void CheckConfigs()
        {
            if (startupPopups == null)
            {
                return;
            }

            // An existing checkpoint for the tag means the popup was already closed once, so it is
            // skipped.
            var displayableStartupPopups = startupPopups.FindAll (x => !checkpointModel.HasCheckpoint (x.customPopupRef.popupTag));

            foreach (var popup in displayableStartupPopups)
            {
                var quest = questsModel.GetQuest(popup.questCondition);
                // A null quest or any state other than Collected leaves the popup out of the
                // queue.
                if (quest != null && quest.State == QuestStateEnum.Collected)
                {
                    showingPopupsQueue.Enqueue (popup);
                }
            }

            CheckPopupQueue ();
        }

        void CheckPopupQueue()
        {
            // An empty queue ends the chain, so no further popup is shown until Init runs again.
            if (showingPopupsQueue.Count > 0)
            {
                ShowPopup ();
            }
        }

        void ShowPopup()
        {
            var currentPopup = showingPopupsQueue.Dequeue ();

            // If the result is null or not a StandardPopUp, no close handler is attached and no
            // checkpoint is recorded, and the next queued entry is tried at once.
            var standardPopup = popUpManager.Show(currentPopup.customPopupRef.popUp, null, true, true) as StandardPopUp;

            if (standardPopup != null)
            {
                standardPopup.SetProperties (currentPopup.customPopupRef.popUpValues);
                standardPopup.name = currentPopup.name;
                // Kept so PopupClosed knows which tag to record a checkpoint for.
                currentStartupPopup = currentPopup;
                // The next popup is shown only from this handler, which keeps at most one startup
                // popup open.
                standardPopup.CloseClickAction += PopupClosed;
            }
            else
            {   
                CheckPopupQueue ();
            }
        }

        void PopupClosed()
        {
            var popUp = currentStartupPopup.customPopupRef.popupTag;
            // The tag is already non-empty after the Init filter, so this check only guards the
            // command.
            if (!string.IsNullOrEmpty (popUp))
            {
                var cmd = new UpdateCheckpointCommand (popUp);
                cmd.Inject ();
                commandExecutor.Execute (cmd);
            }

            CheckPopupQueue ();
        }

    }
}
