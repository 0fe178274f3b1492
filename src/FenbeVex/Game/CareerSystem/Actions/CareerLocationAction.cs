/*
 * Shows a career job trigger button at the quest's location and waits for the player to accept the
 * job. Execution first waits for game initialization, then for the player to be at
 * Config.QuestLocation, and only then creates the button and registers it with activatioHelper.
 * Activating the button opens the quest start popup. A successful popup result ends the action,
 * and any other result puts the button back on screen. OnStop disposes both wait tasks and tears
 * the button down.
 */
using Assets.FenbeVex.Common.Callback;
using Hollywood.Configs;
using Hollywood.Views.CareerViews;
using FenbeVex.Common;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem.Actions
{
    public class CareerLocationAction : AbstractCareerAction
    {
        [Inject]
        private IResourceManager resourceManager;

        [Inject]
        private ICareerModel careerModel;

        [Inject]
        private PopUpManager popUpManager;

        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private IWaitForLocationTask waitForLocationTask;

        [Inject]
        private IWaitForGameInitializedTask waitForGameInitializedTask;

        [Inject]
        private IActivatioHelper activatioHelper;

        /// <summary>
        /// Created on the first arrival at the location and reused after that; it stays null until
        /// then, and OnStop checks for that before cleanup.
        /// </summary>
        private CareerJobDialogButtonView jobTriggerButton;

        readonly CareerForegroundLayoutHelper layoutHelper = new CareerForegroundLayoutHelper();

        public CareerLocationAction()
        {
        }

        protected override void OnExecute()
        {
            base.OnExecute();
            waitForGameInitializedTask.Run(Init);
        }

        private void Init()
        {
            waitForLocationTask.LocationConfig = Config.QuestLocation;
            waitForLocationTask.Run(StartActionOnScene);
        }

        protected override void OnStop()
        {
            waitForGameInitializedTask.Dispose();
            waitForLocationTask.Dispose();

            if (jobTriggerButton != null)
            {
                // The handler is detached before the view is destroyed, so the destroyed button
                // keeps no reference to ShowStartQuestPopup on this action.
                jobTriggerButton.OnActivate -= ShowStartQuestPopup;
                
                activatioHelper.UnregisterButton(jobTriggerButton);
                Object.Destroy(jobTriggerButton.gameObject);
            }
            base.OnStop();
        }

        private void StartActionOnScene()
        {
            // The null check keeps a repeat call, such as the one after an unsuccessful popup
            // result, from instantiating a second button.
            if (jobTriggerButton == null)
            {
                CreateJobTriggerButton();
            }
            
            activatioHelper.RegisterButton(jobTriggerButton);
            activatioHelper.SetVisible(true);
        }

        private void CreateJobTriggerButton()
        {
            jobTriggerButton = resourceManager.LoadAndInstantiate<CareerJobDialogButtonView>(layoutHelper.GetButtonParent(Config.QuestLocation, Config.InFrontOfHouse), false);
            jobTriggerButton.SetImage(careerModel.GetConfig(Config.CareerType).CareerIconSprite);
            jobTriggerButton.OnActivate += ShowStartQuestPopup;
        }

        private void ShowStartQuestPopup(IActivatableScreenItem item)
        {
            // The button is deactivated while the popup is open; OnStartQuestPopupDone registers
            // it again if the result is not a success.
            jobTriggerButton.Deactivate();
            var popup = popUpManager.Show<CareerJobQuestStartPopup>(null, true, true, false, true);
            popup.SetData(Config, new DelegateOnce(OnStartQuestPopupDone));
        }

        void OnStartQuestPopupDone(IDelegateResult result)
        {
            // An unsuccessful result goes back through StartActionOnScene, which reuses the
            // existing button and makes the activatable items visible again.
            if (!result.Success)
            {
                StartActionOnScene();
                return;
            }
            EndAction();
        }
    }
}
