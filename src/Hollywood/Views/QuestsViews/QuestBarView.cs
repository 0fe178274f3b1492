/*
 * Shows an on-screen bar for the active quest, with progress, an optional countdown and an
 * end-quest button. It follows quest state through the global quest model and the event manager.
 * It switches to a quest when that quest becomes Active, and hides a short delay after that same
 * quest finishes. Resource and task pin events refresh the progress. Hiding moves the panel
 * offscreen rather than deactivating it, and HideAndReset is where the current quest is dropped,
 * the timer stopped and the quest's reset event unhooked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.CheckpointSystem;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.CheckpointSystem;
using FenbeVex.Game.Events;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.Localization;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.SceneSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Configs;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Utilities.RandomGenerators;
using FenbeVex.QuestEngine.Utilities;

namespace Hollywood.Views.QuestsViews
{
    public class QuestBarView : UIView
    {
        /// <summary>
        /// The local Y the panel moves to when hidden; x and z keep their initial values.
        /// </summary>
        private const float OFFSCREEN_Y = -400f;

        /// <summary>
        /// False while a quest is shown, and set to true by HideAndReset.
        /// </summary>
        public bool AnimationFinished { get; private set; }
    
        /// <summary>
        /// Seconds between the shown quest finishing and the bar hiding.
        /// </summary>
        [SerializeField] private float hideDelay = 3f;
        [SerializeField] protected LocalizationText timerText;
        [SerializeField] protected Image timerImage;
        [SerializeField] protected ExtendedButton endQuestButton;
        [SerializeField] protected Transform panel;
        [SerializeField] protected Vector3 initLocalPanelPosition;

        [Inject] private Timer timer;
        [Inject] private ITimeProvider timeProvider;
        [Inject] private ILogger logger;
        [Inject] private PopUpManager popUpManager;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private IScenesManager scenesManager;
        [Inject] private IEventManager eventManager;
        [Inject] private ICheckpointModel checkpoints;

        [Inject] private IResourceUtils resUtils;
        [Inject] private GameConfig gameConfig;

        bool visible;

        QuestModel myQuest;

        /// <summary>
        /// The quest whose delayed hide is pending. ShowView clears it, which cancels that hide.
        /// </summary>
        QuestModel questToHide;

        private QuestProgressBarReputationView progressBarView;

        public override void Init()
        {
            base.Init();

            // The progress bar is obtained from this view through As. It is injected by hand and
            // set to change without tweening.
            progressBarView = this.As<QuestProgressBarReputationView>();
            progressBarView.InjectMono(null);
            progressBarView.noTween = true;

            timer.Init(timerText, Extension.EmptyFunction, string.Empty, null);

            globalViewModel.quests.OnQuestActive += NewQuestAtLocationBecameActive;

            // The bar starts hidden and empty before the subscriptions are made and an already
            // active quest is picked up. progressBarView and the timer must be set up first,
            // because HideAndReset uses both.
            HideAndReset();

            eventManager.AddListener<QuestModelEvent>(QuestModelEventHandler);
            eventManager.AddListener<GameResourceEvent>(GameResourceEventHandler);
            eventManager.AddListener<TaskPinEvent>(TaskPinEventHandler);

            var quest = globalViewModel.quests.ActiveQuest;

            HandleQuestActive(quest);

            endQuestButton.onClick.AddListener(() => {
                QuestEndButtonClickHandler();
            });

            scenesManager.OnSceneLoaded += OnSceneLoaded;
            scenesManager.OnSceneModeChanged += OnSceneModeChanged;
        }

        private void TaskPinEventHandler(TaskPinEvent e)
        {
            UpdateProgressBar();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if(timer != null)
            {
                timer.Uninit();
            }
    
            // Each unsubscribe is guarded by a null check, so a missing dependency skips only its
            // own step.
            if(eventManager != null)
            {
                eventManager.RemoveListener<QuestModelEvent>(QuestModelEventHandler);
                eventManager.RemoveListener<GameResourceEvent>(GameResourceEventHandler);
                eventManager.RemoveListener<TaskPinEvent>(TaskPinEventHandler);
            }

            if(scenesManager != null)
            {
                scenesManager.OnSceneLoaded -= OnSceneLoaded;
                scenesManager.OnSceneModeChanged -= OnSceneModeChanged;
            }

            if(globalViewModel != null && globalViewModel.quests != null)
            {
                globalViewModel.quests.OnQuestActive -= NewQuestAtLocationBecameActive;
            }
        }

        public override void EditorUpdateWidgets()
        {
            base.EditorUpdateWidgets();
        }

        public void NewQuestAtLocationBecameActive()
        {
            var quest = globalViewModel.quests.ActiveQuest;
            
            HandleQuestActive(quest);
        }

        bool CanFinishQuest
        {
            get
            {
                // True only when the config allows finishing early and the quest's completion
                // check passes.
                return myQuest.config.QuestCanBeFinishedEarly() && myQuest.IsQuestComplete(checkpoints, resUtils, gameConfig);
            }
        }
        private void GameResourceEventHandler(GameResourceEvent e)
        {
            // Resource changes matter only while the shown quest is Active.
            if(myQuest != null && myQuest.State == QuestStateEnum.Active)
            {
                UpdateProgressBar();
            }
        }
        private void UpdateProgressBar()
        {
            if(myQuest != null)
            {
                // The countdown children and the timer icon are shown only for quests with a
                // positive eventDuration.
                foreach(Transform t in timerText.transform)
                {
                    t.gameObject.SetActive(myQuest.config.eventDuration > 0);
                }

                timerImage.gameObject.SetActive(myQuest.config.eventDuration > 0);

                //if we still have hearts
                if(myQuest.vo.spentEnergy <= myQuest.config.energyRequired)
                {
                    // Progress is pushed only while spentEnergy has not exceeded energyRequired;
                    // beyond that the bar keeps its last value. For example, with energyRequired
                    // 5, a spentEnergy of 5 still updates the bar and 6 does not.
                    float value = myQuest.Progress;

                    progressBarView.Progress = value;
                }
            }
            else
            {
                // With no quest, the end button is hidden and the bar is cleared.
                endQuestButton.gameObject.SetActive(false);
                progressBarView.Reset();
            }
        }
        private void QuestModelEventHandler(QuestModelEvent e)
        {
            // States other than Active and Finished are ignored.
            switch(e.quest.State)
            {
            case QuestStateEnum.Active:
                HandleQuestActive(e.quest);
                break;
            case QuestStateEnum.Finished:
                HandleQuestFinished(e.quest);
                break;
            }
        }

        private void HandleQuestFinished(QuestModel quest)
        {
            // Only the quest currently shown schedules a hide.
            if(myQuest == quest)
            {
                questToHide = quest;
                CoroutineExecutor.StartCoroutine(HideAndResetWithDelay(), null);
            }
        }

        private IEnumerator HideAndResetWithDelay()
        {
            yield return new WaitForSeconds(hideDelay);
            // The hide is abandoned if this view was destroyed while waiting (Unity's overloaded
            // == treats destroyed objects as null), if the pending hide was cancelled, or if a
            // different quest is now shown.
            if(this == null || questToHide == null || myQuest != questToHide)
                yield break;
            questToHide = null;
            HideAndReset();
        }

        private void HandleQuestActive(QuestModel quest)
        {
    
            // A null quest, an inactive quest, or one flagged to hide its progress bar leaves the
            // bar unchanged, so a quest already on screen stays there.
            if(quest != null && quest.State == QuestStateEnum.Active && !quest.config.notShowQuestProgressBar)
            {
                ShowView(quest);
                AnimationFinished = false;
            }
        }

        private void ResetEvent()
        {
            HideAndReset();
        }

        private void ShowView(QuestModel quest)
        {
            // Cancels any pending delayed hide left from an earlier finished quest.
            questToHide = null;
            myQuest = quest;
    
            // Removing the handler before adding it keeps a single subscription when the same
            // quest is shown again.
            myQuest.ResetEvent -= ResetEvent;
            myQuest.ResetEvent += ResetEvent;
    
            UpdateProgressBar();

            if(myQuest != null)
            {
                // Timed quests count down from the quest's remaining seconds; untimed quests stop
                // any countdown that is running.
                if(quest.config.eventDuration > 0)
                    timer.StartTimer(myQuest.SecondsLeft(timeProvider));
                else
                    timer.StopTimer();

                SetVisibility(true);

                // Registers the progress bar object under key 7, the same key HideAndReset
                // unregisters.
                RewardDropItemsView.Register(progressBarView.gameObject, 7);
            }
            else
            {
                logger.LogWarning("QuestBarView", "You may add Max Hearts amount to the quest config.");
            }
        }

        private void HideAndReset()
        {
            if(myQuest != null)
            {
                // The handler is unhooked before myQuest is cleared, because afterwards there is
                // no reference left to unsubscribe from.
                myQuest.ResetEvent -= ResetEvent;
            }

            myQuest = null;
            progressBarView.Reset();
            timer.StopTimer();
            SetVisibility(false);
            AnimationFinished = true;
    
            endQuestButton.gameObject.SetActive(false);

            RewardDropItemsView.UnRegister(7);
        }

        private void QuestEndButtonClickHandler()
        {        
            // Ending a quest goes through a confirmation popup. The quest event ends only from the
            // popup's continue callback, and it acts on whichever quest is shown at that moment.
            LeaveQuestEventLocationPopup popup = popUpManager.Show<LeaveQuestEventLocationPopup>(null, true, true, false, true);
            popup.Init(myQuest, null);
            popup.ContinueButtonClicked += ContinueButtonClickHandler;
        }

        private void ContinueButtonClickHandler(QuestModel arg1, SceneSwitchParams arg2)
        {
            myQuest.EndQuestEvent();
        }

        private void OnSceneLoaded(SceneSwitchParams parms)
        {
            HideAndReset();
        }

        private void OnSceneModeChanged(SceneMode sceneMode)
        {
            // Decoration mode hides the panel but keeps the quest, and any other mode shows the
            // panel again. With no quest, visibility is left as it is.
            if(myQuest != null)
            {
                if(sceneMode == SceneMode.Decoration)
                    SetVisibility(false);
                else
                    SetVisibility(true);
            }
        }

        private void SetVisibility(bool value)
        {
            visible = value;

            // Visibility is handled by position only: the panel returns to initLocalPanelPosition
            // or moves to OFFSCREEN_Y, and stays active either way.
            if(visible)
                panel.transform.localPosition = initLocalPanelPosition;
            else
                panel.transform.localPosition = new Vector3(initLocalPanelPosition.x, OFFSCREEN_Y, initLocalPanelPosition.z);
        }
    }
}
