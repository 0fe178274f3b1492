/*
 * Clicks the opened button of the task pin when the pin is open to either side. When built with
 * failFirst, each such click made while a not-yet-seen active quest with an event duration is
 * current issues a growing time offset command through the command executor.
 */
using System.Collections;
using System.Collections.Generic;
using Hollywood.Views.QuestsViews;
using FenbeVex.Controller;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Controller.Commands.Cheats;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Models;
using UnityEngine;
using FenbeVex.Utilities;

namespace FenbeVex.BotSystem
{
    public class BotTaskPinButtonCheck : BotCheck
    {
        [Inject]
        private GlobalViewModel viewModel;

        [Inject]
        private ICommandExecutor commandExecutor;

        private bool failFirst;
        private QuestViewModel questViewModel;
        /// <summary>
        /// Quests already passed to FakeTimeToFail; each is handled at most once per instance.
        /// </summary>
        private List<QuestModel> activeQuests = new List<QuestModel>();
        private int fakedHourOffset;

        public BotTaskPinButtonCheck(bool failFirst)
        {
            this.failFirst = failFirst;
            // Reads the injected viewModel, so injection must have filled it before this line
            // runs.
            questViewModel = viewModel.quests;
        }

        public override IEnumerator Check()
        {
            result = null;
            var taskPinButtonView = Object.FindObjectOfType<TaskPinButtonView>();
            if (taskPinButtonView != null && taskPinButtonView.isActiveAndEnabled && taskPinButtonView.IsVisible)
            {
                if (taskPinButtonView.state == QuestEngine.UI.TaskPinState.OpenedLeft || taskPinButtonView.state == QuestEngine.UI.TaskPinState.OpenedRight)
                {
                    resultPosition = taskPinButtonView.transform.position;
                    taskPinButtonView.openedButton.gameObject.SimulateOnClick();
                    Log(taskPinButtonView.name);
                    result = taskPinButtonView;
                }
            }

            if (result && failFirst)
            {
                var quest = questViewModel.ActiveQuest;
                if (quest != null && quest.config.eventDuration > 0 && !activeQuests.Contains(quest))
                {
                    activeQuests.Add(quest);
                    FakeTimeToFail();
                }
            }

            yield break;
        }

        /// <summary>
        /// The offset is cumulative: the first call sends 24, the second 48, and so on, always as
        /// the fourth argument.
        /// </summary>
        private void FakeTimeToFail()
        {
            fakedHourOffset += 24;
            commandExecutor.Execute(new TimeOffsetCommand(0, 0, 0, fakedHourOffset, 0, 0));
        }
    }
}
