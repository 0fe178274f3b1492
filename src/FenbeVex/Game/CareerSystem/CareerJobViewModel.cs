/*
 * Wraps one career job model for the UI: it exposes the job's config text, costs, icons and
 * timers, and turns player actions into commands sent through the command executor. The
 * constructor subscribes to the job's OnUpdate, and each update is passed on as OnDone once the
 * job is complete or as OnPromote otherwise. Dispose removes that subscription and clears both
 * events, so it must be called when the view is dropped. Timers are computed on demand from the
 * current state's start time and the time provider. Each Can* check builds a throwaway command
 * only to read its CanExecute.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Enums;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.CareerSystem.Gates;
using FenbeVex.Game.Events;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.LocationSystem;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using FenbeVex.Utilities.TimeUtils;

namespace FenbeVex.Game.CareerSystem {
    public class CareerJobViewModel : IDisposable, Injectable {
        [Inject]
        private ICommandExecutor commandExecutor;

        [Inject]
        private ITimeFormatter timeFormatter;

        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private GameConfig gameConfig;

        [Inject]
        private IGameResourceCollection collection;

        [Inject]
        private IQuestUtilities questUtils;

        [Inject]
        private ICareerModel careerModel;

        [Inject]
        private IGameController gameController;

        [Inject]
        private GlobalViewModel globalViewModel;

        [Inject]
        private ILocalizationManager localizationManager;

        [Inject]
        private IEventManager eventManager;

        public event Action<CareerJobViewModel> OnDone;

        public event Action<CareerJobViewModel> OnPromote;

        public CareerJobConfig Config { get { return job.Config; } }

        public string TitleKey { get { return job.Config.Title.TextKey; } }

        public string DescriptionKey { get { return job.Config.Description.TextKey; } }

        public string DurationText { get { return timeFormatter.formatTime(job.Config.WaitingDuration, true); } }

        /// <summary>
        /// Returns an empty string when the absolute cost is zero or less, so the UI can hide a
        /// free cost; otherwise it returns the plain number.
        /// </summary>
        public string CostText { get { return job.Config.Cost.AbsValue <= 0 ? string.Empty : job.Config.Cost.AbsValue.ToString(); } }

        public UnityEngine.Sprite CostIcon { get { return job.Config.Cost.resource.sprite; } }

        public string WaitingCostText { get { return job.Config.WaitingCost.AbsValue <= 0 ? string.Empty : job.Config.WaitingCost.AbsValue.ToString(); } }

        public UnityEngine.Sprite WaitingCostIcon { get { return job.Config.WaitingCost.resource.sprite; } }

        public UnityEngine.Sprite CareerIconSprite { get { return careerModel.GetConfig(job.Config.CareerType).FollowersResourceConfig.sprite; } }

        public string JobQuestShortDescription { get { return localizationManager.Get("career.job.preparation_task_description"); } }

        public string QuestPreparationTaskDescription { get { return GetQuestPreparationTaskDescription(Config); } }

        /// <summary>
        /// Puts the quest location's name into the first format slot of the config's preparation
        /// text; because the method is static, it works from a config alone.
        /// </summary>
        public static string GetQuestPreparationTaskDescription(CareerJobConfig config) {
            return string.Format(config.QuestPreparationTaskDescription, config.QuestLocation.locationName);
        }

        public string QuestMandatoryTaskDescription { get { return Config.QuestMandatoryTaskDescription; } }

        public string GearTaskButtonLabel { get { return localizationManager.Get("career.job.mandatory_task_button_label"); } }

        public string CollectTaskShortDescription { get { return localizationManager.Get("career.job.collect_task_description"); } }

        public string CollectButtonLabel { get { return localizationManager.Get("career.job.collect_task_button_label"); } }

        public string AcceptButtonLabel { get { return localizationManager.Get("career.job.accept"); } }

        private ICareerJobModel job;

        /// <summary>
        /// Keeps the job and subscribes Invalidate to its updates; the subscription lasts until
        /// Dispose.
        /// </summary>
        public CareerJobViewModel(CareerJobModel job) {
            this.job = job;
            job.OnUpdate += Invalidate;
        }

        public void Dispose() {
            job.OnUpdate -= Invalidate;

            OnDone = null;
            OnPromote = null;
        }

        public bool IsStartCareerTutorialActive() {
            QuestModel tutorialQuest = questUtils.GetTutorialQuest();
            return tutorialQuest != null && tutorialQuest.config.IsCareerStartJobTutorial() && tutorialQuest.config.careerType == job.Config.CareerType;
        }

        public string GetCurrentStateName() {
            return job.CurrentStateName;
        }

        public IEnumerable<GameResourceTransaction> GetRewards() {
            return job.Config.Rewards;
        }

        /// <summary>
        /// Handler for job.OnUpdate. The argument is ignored, and the stored job's IsComplete
        /// chooses the event: OnDone for a finished job, OnPromote for any other change.
        /// </summary>
        private void Invalidate(ICareerJobModel job) {
            if (!this.job.IsComplete) {
                OnPromote.Dispatch(this);
            } else {
                OnDone.Dispatch(this);
            }
        }

        /// <summary>
        /// Adds the waiting duration to the current state's start and subtracts now, all in the
        /// time provider's timestamp units. For example, start 1000, duration 300 and now 1200 give
        /// 100. The result goes negative once the time has passed.
        /// </summary>
        internal int GetWaitingTimeLeft() {
            return job.CurrentStateStartAt + job.Config.WaitingDuration - timeProvider.Timestamp;
        }

        /// <summary>
        /// Uses the same arithmetic with the expire duration, also measured from the current
        /// state's start rather than from the job's start.
        /// </summary>
        internal int GetExpireTimeLeft() {
            return job.CurrentStateStartAt + job.Config.ExpireDuration - timeProvider.Timestamp;
        }

        /// <summary>
        /// Uses the same arithmetic with QuestTime, measured from the current state's start.
        /// </summary>
        internal int GetQuestTimeLeft() {
            return job.CurrentStateStartAt + job.Config.QuestTime - timeProvider.Timestamp;
        }

        public bool IsWaitingDone {
            // True once the Wait state is recorded as complete, or while still waiting when the
            // time left is zero or negative.
            get { return job.IsStateComplete(CareerJobState.Wait) || IsWaiting && !(GetWaitingTimeLeft() > 0); }
        }

        /// <summary>
        /// Only a job in the Wait state is priced by its remaining time; any other job is priced
        /// for a duration of 0. The looked-up price is negated into minValue, so a price of 5
        /// becomes a -5 diamond transaction.
        /// </summary>
        public GameResourceTransaction GetSkipPrice() {
            int duration = 0;
            if(IsWaiting) {
                duration = GetWaitingTimeLeft();
            }

            int priceValue = -gameConfig.GetTimeSkipPrice(duration);

            GameResourceConfig diamonds = collection.GetGameResource(GameResourceEnum.Diamonds);
            GameResourceTransaction result = new GameResourceTransaction();
            result.minValue = priceValue;
            result.resource = diamonds;
            return result;
        }

        public CareerJobState CurrentState { get { return job.CurrentState; } }

        public bool IsNew { get { return job.IsNew; } }

        public bool IsComplete { get { return job.IsComplete; } }

        public int JobStartedAt { get { return job.JobStartAt; } }

        public int JobCurrentStateStartAt { get { return job.CurrentStateStartAt; } }

        /// <summary>
        /// Matches by comparing the current state name string with the name of the Wait enum value.
        /// </summary>
        public bool IsWaiting { get { return job.CurrentStateName == CareerJobState.Wait.ToString(); } }

        /// <summary>
        /// Both the Reward and PercentReward states count as a reward state.
        /// </summary>
        public bool IsRewardState { get { return job.InState(CareerJobState.Reward) || job.InState(CareerJobState.PercentReward); } }

        public bool IsGearState { get { return job.InState(CareerJobState.Gear); } }

        public bool IsDialogTaskDone { get { return job.IsStateComplete(CareerJobState.Dialog); } }

        public bool IsGearTaskDone { get { return job.IsStateComplete(CareerJobState.Gear); } }

        public bool IsPinsTaskDone { get { return job.IsStateComplete(CareerJobState.Pins); } }

        public bool IsFirstActiveState { get { return job.IsFirstActiveState; } }

        public bool IsPins { get { return job.CurrentStateName == CareerJobState.Pins.ToString(); } }

        /// <summary>
        /// Each action wraps the job in its command and hands it to the executor; none of the Can*
        /// checks is run here first.
        /// </summary>
        public void Promote() {
            commandExecutor.Execute(new CareerPromoteJobCommand(job));
        }

        public void Activate() {
            commandExecutor.Execute(new CareerActivateJobCommand(job));
        }

        public void Deliver() {
            commandExecutor.Execute(new CareerDeliverJobCommand(job));
        }

        public void Speedup() {
            // The skip command is the only one here that also receives this view model.
            commandExecutor.Execute(new CareerJobSkipTimerCommand(job, this));
        }

        public void Collect() {
            commandExecutor.Execute(new CareerCollectJobRewardCommand(job));
        }

        /// <summary>
        /// Builds a command that is never executed, injects it, and reads CanExecute. The three
        /// checks below follow the same steps.
        /// </summary>
        public bool CanActivate() {
            CareerActivateJobCommand command = new CareerActivateJobCommand(job);
            command.Inject();
            return command.CanExecute;
        }

        public bool CanDeliver() {
            CareerDeliverJobCommand command = new CareerDeliverJobCommand(job);
            command.Inject();
            return command.CanExecute;
        }

        public bool CanPromote() {
            CareerPromoteJobCommand command = new CareerPromoteJobCommand(job);
            command.Inject();
            return command.CanExecute;
        }

        public bool CanSpeedup() {
            CareerJobSkipTimerCommand command = new CareerJobSkipTimerCommand(job, this);
            command.Inject();
            return command.CanExecute;
        }

        public bool IsOfficeLocation {
            // True when the scene that the global view model reports is the career's office
            // location.
            get { return globalViewModel.CurrentSceneConfig == careerModel.GetCareerConfig().OfficeLocation; }
        }

        public void NavigateToOfficeLocation() {
            // Sends the UI click event first, then requests a player-induced switch to the office
            // scene by name. OpenScene runs as a coroutine, so the switch may finish after this
            // method returns.
            eventManager.Dispatch(new UIClickEvent());
            SceneSwitchParams param = new SceneSwitchParams(SceneSwitchType.PlayerInduced);
            LocationConfig officeLocationConfig = careerModel.GetCareerConfig().OfficeLocation;
            param.sceneName = officeLocationConfig.SceneName;
            CoroutineExecutor.StartCoroutine(gameController.OpenScene(param));
        }
    }
}
