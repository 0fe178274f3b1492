/*
 * Builds one PinController for each child CashPinView whose rewardType has a config, and keeps at
 * most one pin Open by closing the last selected one when another is clicked. Each controller gets
 * a CashPinStorage loaded from the saved quest model and starts in Closed. The pins are shown only
 * when no quest is active, no conversation is shown and the scene mode is Normal. This is checked
 * again on enable, on conversation and active-quest events, and on scene mode changes. OnDestroy
 * removes those handlers and disposes every controller.
 */
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.SceneSystem;
using FenbeVex.Utilities;
using MZRelease.Source.Game.CashMine;
using System.Collections.Generic;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public class CashPinGroup : MonoBehaviour, Injectable
    {
        [Inject]
        private GameConfig gameConfig;
        [Inject]
        private GlobalViewModel globalViewModel;
        [Inject]
        private IScenesManager scenesManager;
        [Inject]
        private ITimeProvider timeProvider;
        [Inject]
        private UnityEngine.ILogger logger;

        /// <summary>
        /// Filled in Awake in child order, and only for views that found a config.
        /// </summary>
        private IList<IPinController> pins;
        /// <summary>
        /// The last pin clicked; null until the first click.
        /// </summary>
        private IPinController selectedPin;

        /// <summary>
        /// Starts true as the pins start visible. ShowAllPins returns early only when pins are
        /// already visible and shown again.
        /// </summary>
        private bool pinsVisible = true;

        private void Awake()
        {
            // Must come before GetCashQuestConfigMap, which reads the injected gameConfig.
            this.InjectMono();

            // Without includeInactive, only children active at Awake get a controller.
            CashPinView[] pinViews = GetComponentsInChildren<CashPinView>();
            List<IPinController> pins = new List<IPinController>(pinViews.Length);
            Dictionary<CashQuestRewardType, CashQuestPinConfig> pinConfigMap = GetCashQuestConfigMap();
            CashPinStateFactory factory = new CashPinStateFactory();

            foreach (CashPinView pin in pinViews)
            {
                // A view with no matching config gets no controller and no selection handling.
                if (!pinConfigMap.TryGetValue(pin.rewardType, out CashQuestPinConfig pinConfig))
                {
                    continue;
                }

                CashPinStorage pinStorage = new CashPinStorage()
                {
                    Name = pin.Name,
                    PinConfig = pinConfig,
                    ActionTexts = pin.actions,
                };
                // Inject has to come before Init, because Init reads the injected questsModel.
                pinStorage.Inject();
                pinStorage.Init();

                PinController pinController = new PinController(factory, pin, pinStorage);
                // This handler is added before any state subscribes, so it runs before the state's
                // own click handler. Example: with pin A Open, a click on closed pin B first sets
                // A to Closed here, then B's Closed state opens B.
                pin.OnClick += () =>
                {
                    // A second click on the selected pin does nothing here; its state still
                    // handles the click.
                    if (selectedPin == pinController)
                    {
                        return;
                    }

                    if (selectedPin != null)
                    {
                        // Only an Open pin is closed; a pin in Cooldown keeps counting down.
                        if (selectedPin.GetState() == (int)MiningState.Open)
                        {
                            selectedPin.SetState((int)MiningState.Closed);
                        }
                    }

                    selectedPin = pinController;
                };
                // Closed.Enter moves the pin on to Cooldown if a saved cooldown is still running.
                pinController.SetState((int)MiningState.Closed);
                pins.Add(pinController);
            }

            this.pins = pins;

            this.globalViewModel.quests.OnConversationShown += OnConversationShownHandler;
            this.globalViewModel.quests.OnQuestActive += UpdatePinsVisibility;
            this.scenesManager.OnSceneModeChanged += OnSceneModeChangedHandler;
        }

        private void OnEnable()
        {
            UpdatePinsVisibility();
        }

        private void OnDisable()
        {
            // Clearing the flag makes the next OnEnable run ShowAllPins in full instead of
            // returning early.
            pinsVisible = false;
        }

        private void OnDestroy()
        {
            this.globalViewModel.quests.OnConversationShown -= OnConversationShownHandler;
            this.globalViewModel.quests.OnQuestActive -= UpdatePinsVisibility;
            this.scenesManager.OnSceneModeChanged -= OnSceneModeChangedHandler;

            // Dispose destroys each current state, which removes its click or timer handler.
            foreach (IPinController controller in this.pins)
            {
                controller.Dispose();
            }
        }

        /// <summary>
        /// Hiding only deactivates the views; controller states stay as they are, so a Cooldown
        /// state keeps receiving ticks.
        /// </summary>
        private void ShowAllPins(bool show = true)
        {
            if (show && this.pinsVisible)
            {
                return;
            }
            this.pinsVisible = show;

            // includeInactive is true so that pins hidden earlier are found again.
            CashPinView[] pinViews = GetComponentsInChildren<CashPinView>(true);
            foreach (CashPinView pinView in pinViews)
            {
                pinView.gameObject.SetActive(show);
            }

            // Each pin is set again to the state it already has, which builds a fresh state and
            // re-enters it. This replays its animation trigger on the reactivated view.
            if (show)
            {
                foreach (IPinController controller in this.pins)
                {
                    if (controller.GetState() == (int)MiningState.Open)
                    {
                        controller.SetState((int)MiningState.Open);
                    }
                    else if (controller.GetState() == (int)MiningState.Cooldown)
                    {
                        controller.SetState((int)MiningState.Cooldown);
                    }
                    else
                    {
                        controller.SetState((int)MiningState.Closed);
                    }
                }
            }
        }

        private void UpdatePinsVisibility()
        {
            // Logs and leaves visibility as it is if a dependency is missing.
            if (this.globalViewModel == null || this.globalViewModel.quests == null || this.scenesManager == null)
            {
                logger.LogError("Error in CashPinGroup/UpdatePinsVisibility: globalViewModel == null || globalViewModel.quests == null || scenesManager == null", null);
                return;
            }

            // Example: no active quest, no conversation and SceneMode.Normal give true; any one of
            // these failing hides all pins.
            bool isShowPins = this.globalViewModel.quests.ActiveQuest == null && !this.globalViewModel.quests.ConversationShown && this.scenesManager.CurrentSceneMode == SceneMode.Normal;

            ShowAllPins(isShowPins);
        }

        private void OnSceneModeChangedHandler(SceneMode sceneMode)
        {
            UpdatePinsVisibility();
        }

        private void OnConversationShownHandler(bool shown, FenbeVex.DialogEngine.Scripts.ConversationTypeEnum type)
        {
            UpdatePinsVisibility();
        }

        private Dictionary<CashQuestRewardType, CashQuestPinConfig> GetCashQuestConfigMap()
        {
            Dictionary<CashQuestRewardType, CashQuestPinConfig> res = new Dictionary<CashQuestRewardType, CashQuestPinConfig>();
            CashQuestPinConfig[] pinConfigs = this.gameConfig.cashQuestConfig.PinConfigs;
            // With no pin configs the map is empty, so Awake creates no controllers.
            if (pinConfigs == null)
            {
                return res;
            }

            foreach (CashQuestPinConfig pinConfig in pinConfigs)
            {
                // Dictionary.Add throws if two configs share a RewardType, so each RewardType must
                // appear once.
                res.Add(pinConfig.RewardType, pinConfig);
            }
            return res;
        }
    }
}
