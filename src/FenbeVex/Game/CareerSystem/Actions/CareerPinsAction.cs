/*
 * Runs the pins stage of a career job. Once the game is initialized and the player reaches the
 * quest location, it hides the activatable items, walks the player character to a layout position,
 * then shows the pins, and hides every other character. The DelegateOnce built in Init is the
 * single completion path: a successful result goes to the success animation and execution popup
 * before EndAction, and any other result goes to the failed popup and Fail. When the quest has a
 * time limit, that delegate is a timed variant fed by GetQuestSecondsLeft. OnStop undoes the
 * waits, the pins, the delegate, the delayed start and the hidden activatable items.
 */
using System.Collections;
using Assets.FenbeVex.Common.Callback;
using Hollywood.Configs;
using Hollywood.Views.CareerViews;
using FenbeVex.Common;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.DialogEngine;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem.Actions
{
    public partial class CareerPinsAction : AbstractCareerAction
    {
        [Inject]
        private IResourceManager resourceManager;

        [Inject]
        private IStartConversationTasks startConversationTasks;

        [Inject]
        private ICareerModel careerModel;

        [Inject]
        private PopUpManager popUpManager;

        [Inject]
        private IWidgetManager widgetManager;

        [Inject]
        private UICanvasView uiCanvasView;

        [Inject]
        private IContainer container;
        
        [Inject]
        private IMoveCharacterTask moveCharacterTask;

        [Inject]
        private IHideAllCharactersExceptTask hideAllCharactersExceptTask;

        [Inject]
        private ICareerShowExecutionTask careerShowExecutionTask;

        [Inject]
        private ICharacterCollectionConfig characterCollection;

        [Inject]
        private ITimeProvider timeProvider;

        [Inject] 
        private UserResourceEngine.Utils.IResourceUtils resUtils;

        [Inject]
        private IWaitForLocationTask waitForLocationTask;

        [Inject]
        private IWaitForGameInitializedTask waitForGameInitializedTask;

        [Inject]
        private ILocalizationManager localizationManager;

        [Inject]
        private IActivatioHelper activatioHelper;

        [Inject] 
        private LoadingPanelView loadingPanelView;

        private CareerJobDialogButtonView dialogButtonView;
        /// <summary>
        /// Built in Init, then disposed and cleared in OnStop.
        /// </summary>
        DelegateOnce completeDelegate;
        /// <summary>
        /// Hidden when the player leaves the location and again on stop; both places skip it while
        /// it is null.
        /// </summary>
        private CareerPinsMediator careerPinsMediator;

        /// <summary>
        /// Handle of the one-second delayed start, kept so that a restart or OnStop can stop a
        /// pending coroutine.
        /// </summary>
        private CoroutineExecutor.CoroutineItem coroutineItem;
        
        readonly CareerForegroundLayoutHelper layoutHelper = new CareerForegroundLayoutHelper();

        public CareerPinsAction()
        {
        }

        protected override void OnExecute()
        {
            base.OnExecute();
            waitForGameInitializedTask.Run(Init);
        }

        private void Init()
        {
            // If the delegate already reports Complete, the action does not wait for the location
            // and sets up no pins.
            completeDelegate = BuildDelagate();
            if (completeDelegate.Complete)
            {
                return;
            }


            waitForLocationTask.LocationConfig = Config.QuestLocation;
            waitForLocationTask.Run(StartPinsWithDelay);
            // Leaving the location only hides the pins; it does not stop or end the action.
            waitForLocationTask.OnLocationLeaved += WaitForLocationTaskOnOnLocationLeaved;
        }

        private void WaitForLocationTaskOnOnLocationLeaved()
        {
            if (careerPinsMediator != null)
            {
                careerPinsMediator.Hide();
            }
        }

        protected override void OnStop()
        {
            waitForLocationTask.Dispose();
            waitForGameInitializedTask.Dispose();
            if (careerPinsMediator != null)
            {
                careerPinsMediator.Hide();
            }

            if (completeDelegate != null)
            {
                completeDelegate.Dispose();
                completeDelegate = null;
            }

            if (coroutineItem != null)
            {
                CoroutineExecutor.StopCoroutine(coroutineItem);
            }
            // Restores the activatable items that StartPins hid, whether or not the pins were ever
            // shown.
            activatioHelper.SetVisible(true);
            base.OnStop();
        }

        private DelegateOnce BuildDelagate()
        {
            // A QuestTime below 1 is treated as having no limit, so a plain DelegateOnce with no
            // timeout is used.
            if (Config.QuestTime < 1)
            {
                return new DelegateOnce(CompleteQuest);
            }
            else
            {
                // The timed variant gets GetQuestSecondsLeft to read the remaining time and is
                // started right away, so its clock runs from Init rather than from when the pins
                // appear.
                var delegateWithTimeout = new DelegateOnceWithTimeout(CompleteQuest, GetQuestSecondsLeft, 10, false);
                delegateWithTimeout.Start();

                return delegateWithTimeout;
            }
        }

        private void StartPinsWithDelay()
        {
            // Stopping an earlier pending start keeps repeated arrivals from stacking delayed
            // starts that would each move the player and show pins.
            if (coroutineItem != null)
            {
                CoroutineExecutor.StopCoroutine(coroutineItem);
            }

            coroutineItem = CoroutineExecutor.StartCoroutine(WaitAndStartPins(), null);
        }
        private IEnumerator WaitAndStartPins()
        {
            yield return new WaitForSeconds(1);
            StartPins();
        }

        private void StartPins()
        {
            // Hidden here and made visible again only in OnStop.
            activatioHelper.SetVisible(false);
            moveCharacterTask.Character = characterCollection.PlayerCharacterConfig;
            moveCharacterTask.Position = layoutHelper.GetCharacterPosition(Config.QuestLocation, Config.InFrontOfHouse);
            // ShowPins is handed to the move task as its callback. The hide task gets no callback,
            // so the two tasks are started back to back.
            moveCharacterTask.Run(ShowPins);

            // Only the player character stays visible during the pins.
            hideAllCharactersExceptTask.Characters = new[]
            {
                characterCollection.PlayerCharacterConfig
            };

            hideAllCharactersExceptTask.Run(null);
        }

        void CompleteQuest(IDelegateResult res)
        {
            if (res.Success)
            {
                CompleteWithSuccess();
            }
            else
            {
                CompleteWithFail();
            }
        }

        void CompleteWithSuccess()
        {
            // The success view is parented to the UI canvas. Its animation callback removes the
            // view, starts the execution popup task and then ends the action, in that order.
            var view = widgetManager.Show<CareerJobQuestCompleteView>(uiCanvasView.transform, false, false, false, false);
            view.PlaySuccessAnimation(GetTaskDescription(), new DelegateOnce((result) =>
            {
                widgetManager.Remove(view);
                
                ShowJobExecutionPopup();

                EndAction();
            }));
        }

        void CompleteWithFail()
        {
            var failedView = popUpManager.Show<CareerFailedView>(null, true, true, false, true);
            failedView.SetData(GetTaskDescription());

            // Fail is called right after the popup is shown, without waiting for the popup to
            // close.
            Fail();
        }

        int GetQuestSecondsLeft()
        {
            // Seconds left are the state start plus the quest length minus now. For example, start
            // 1000, QuestTime 300 and now 1200 give 100, and the value goes negative once the time
            // has passed.
            return Data.StateStartAt + Config.QuestTime - timeProvider.Timestamp;
        }

        string GetTaskDescription()
        {
            return CareerJobViewModel.GetQuestPreparationTaskDescription(Config);
        }

        int GetQuestTimeLeft()
        {
            return Data.StateStartAt + Config.QuestTime - timeProvider.Timestamp;
        }

        void ShowJobExecutionPopup()
        {
            // The task receives the job's title and description as text keys, not as localized
            // strings.
            careerShowExecutionTask.JobType = Config.CareerType;
            careerShowExecutionTask.JobTitle = Config.Title.TextKey;
            careerShowExecutionTask.JobDescription = Config.Description.TextKey;

            careerShowExecutionTask.Run(null);
        }
    }
}
