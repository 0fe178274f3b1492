/*
 * Behavior-tree action node that taps the task pin, or the bonus pin when no task pin is showing,
 * and can move game time forward for event quests. A visible task pin is clicked, and after delay
 * its pin button is clicked too if it has opened. When a pin was clicked and the view model's
 * botFailFirst flag is set, a time-offset command runs the first time each timed active quest is
 * seen. Success means a pin was clicked, and the state is dispatched after a final delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hollywood.Views.QuestsViews;
using Hollywood.Views.QuestsViews.Tasks;
using FenbeVex.BehaviorTree;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;
using Hollywood.Models;
using FenbeVex.Game.Controller.Commands.Cheats;
using FenbeVex.Game.ApplicationModels;

namespace FenbeVex.BotSystem
{
    [Node(false, "Bot/Action/Click Task Pin Action")]
    public class BotClickTaskPinAction : ActionNode, Injectable
    {
        [Inject]
        private ICommandExecutor commandExecutor;
        [Inject]
        private GlobalViewModel viewModel;

        /// <summary>
        /// Running total sent with each time-offset command. It grows by 24 for each new event
        /// quest and never shrinks, so the first such quest sends 24 and the second 48.
        /// </summary>
        private int fakedHourOffset;
        /// <summary>
        /// Event quests that already triggered a time shift; recreated in Init so each session
        /// starts empty.
        /// </summary>
        private List<QuestModel> activeQuests;

        public override void Init()
        {
            activeQuests = new List<QuestModel>();

            base.Init();
        }

        protected override IEnumerator RunWithDelay(Action<BehaviorState> completeEvent)
        {
            Component targetView = null;

            TaskPinView uiView = FindObjectOfType<TaskPinView>();

            if (uiView != null && uiView.isActiveAndEnabled && uiView.IsVisible)
            {
                uiView.pinButton.gameObject.SimulateOnClick();
                targetView = uiView;

                yield return new WaitForSeconds(delay);
                
                // Open popup auf pin hover
                TaskPinButtonView uiButtonView = FindObjectOfType<TaskPinButtonView>();
                // The pin button is clicked only when the pin has opened to the left or right.
                if (TaskPinButtonOpen(uiButtonView))
                {
                    uiButtonView.openedButton.gameObject.SimulateOnClick();
                    targetView = uiButtonView;
                }
                
            }
            else
            {
                
                TaskBonusPinView bonusUiView = FindObjectOfType<TaskBonusPinView>();

                if (bonusUiView != null && bonusUiView.isActiveAndEnabled && bonusUiView.IsVisible)
                {
                    bonusUiView.button.gameObject.SimulateOnClick();
                    targetView = bonusUiView;
                    yield return new WaitForSeconds(delay);
                }
            }


            // Unity's implicit bool conversion on a Component is true only for a live object.
            if (targetView && this.viewModel.botFailFirst)
            {
                QuestModel activeQuest = this.viewModel.quests.ActiveQuest;
                // Only quests with a positive eventDuration are shifted, and each only once per
                // list.
                if (activeQuest != null && activeQuest.config.eventDuration > 0)
                {
                    if (!this.activeQuests.Contains(activeQuest))
                    {
                        this.activeQuests.Add(activeQuest);
                        this.FakeTimeToFail();
                    }
                }
            }

            if(targetView != null)
            {
                State = BehaviorState.Succeded;
            }
            else
            {
                State = BehaviorState.Failed;
            }

            yield return new WaitForSeconds(delay);
            
            completeEvent.Dispatch(State);
        }
        
        /// <summary>
        /// Adds 24 to the running offset and executes TimeOffsetCommand with it as the fourth
        /// argument, all other arguments zero.
        /// </summary>
        private void FakeTimeToFail()
        {
            this.fakedHourOffset += 24;
            this.commandExecutor.Execute(new TimeOffsetCommand(0, 0, 0, this.fakedHourOffset, 0, 0));
        }

        /// <summary>
        /// True only for a present, active, visible button view in the opened-left or opened-right
        /// state; null gives false.
        /// </summary>
        private bool TaskPinButtonOpen(TaskPinButtonView uiView)
        {
            if (uiView != null && uiView.isActiveAndEnabled && uiView.IsVisible)
            {
                if (uiView.state == TaskPinState.OpenedLeft || uiView.state == TaskPinState.OpenedRight)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
