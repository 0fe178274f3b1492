/*
 * Details panel for the grind quest of the selected character. Init creates its own view model,
 * injects and initializes it, and subscribes UpdateQuestView to OnUpdate. SetCharacter forwards
 * the character to the view model, and each update repaints the title, level, rewards, duration,
 * required resource, reroll buttons and coop controls from the view model's properties. The reroll
 * buttons run UpdateAvailableGrindQuestsCommand and then invalidate the view model. The accept
 * button runs MakeQuestAvailableCommand. Uninit tears down the view model, clears the button
 * listeners and drops the external subscribers of both events.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.Controller.Commands;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.QuestEngine;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System;
using System.Text;
using Hollywood.Configs;
using Hollywood.Views.Rewards;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
    public class QuestSidebarGrindQuestDetailsView : UIView
    {
        [SerializeField] ExtendedButton backButton;

        [SerializeField] StandardText levelText;
        [SerializeField] StandardText levelValueText;
        [SerializeField] public ExtendedButton acceptQuestButton;

        [SerializeField] ExtendedButton nextQuest;
        [SerializeField] ExtendedButton nextQuestPremium;
        [SerializeField] StandardText nextQuestPrice;
        [SerializeField] StandardText changeLocationTooltip;
        [SerializeField] StandardText onlyOneCoopQuestTooltip;

        [SerializeField] StandardText durationText;
        [SerializeField] StandardText durationValue;

        [SerializeField] RewardsWidget rewardsWidget;

        [SerializeField] Transform coopRewardsParent;
        [SerializeField] RewardsWidget coopRewardsWidget;

        [SerializeField] StandardText questTitle;
        [SerializeField] StandardText questDescription;
        [SerializeField] Image questCharacter;
        [SerializeField] Slider progressBar;

        [SerializeField] GameObject requiredResourcePanel;
        [SerializeField] StandardText requiredResourceText;
        [SerializeField] Image requiredResourceImage;

        [SerializeField] Transform connectPanel;
        [SerializeField] ExtendedButton connectButton;

        [SerializeField] ExtendedButton acceptCoopQuestButton;

        [SerializeField] Transform coopRequirements;
        [SerializeField] StandardText coopFriendsCount;
        [SerializeField] StandardText coopMultiplierText;

        [SerializeField] RectTransform timerPanel;
        [SerializeField] StandardText timerPanelDurationValue;

        [Inject] ICommandExecutor commandExecutor;
        [Inject] IQuestsModel quests;


        [Inject] PopUpManager popupManager;
        [Inject] GlobalViewModel globalViewModel;

        [Inject] GameConfig gameConfig;

        /// <summary>
        /// Created in Init, so CurrentQuest, SetCharacter and every handler need Init to have run
        /// first.
        /// </summary>
        private QuestSidebarGrindQuestDetailsViewModel viewModel;

        public event Action OnBack;
        public event Action<QuestConfig> OnQuestAccepted;

        public QuestConfig CurrentQuest => viewModel.Quest;


        public override void Init()
        {
            base.Init();

            // The view model is constructed here, not injected. Inject and then Init are called on
            // it before its events are subscribed.
            viewModel = new QuestSidebarGrindQuestDetailsViewModel();
            viewModel.Inject();
            viewModel.Init();
            viewModel.OnUpdate += UpdateQuestView;
            viewModel.OnConnected += OnConnectedHandler;

            backButton.onClick.AddListener(OnBackButtonHandler);
            nextQuest.onClick.AddListener(OnButtonHandler);
            nextQuestPremium.onClick.AddListener(OnPremiumButtonHandler);

            acceptQuestButton.onClick.AddListener(OnAcceptQuestHandler);

            connectButton.onClick.AddListener(OnConnectHandler);
            acceptCoopQuestButton.onClick.AddListener(OnAcceptCoopQuestButtonHandler);
        }

        public override void Uninit()
        {
            base.Uninit();

            viewModel.Uninit();

            backButton.onClick.RemoveAllListeners();
            nextQuest.onClick.RemoveAllListeners();
            nextQuestPremium.onClick.RemoveAllListeners();
            acceptQuestButton.onClick.RemoveAllListeners();

            connectButton.onClick.RemoveAllListeners();
            acceptCoopQuestButton.onClick.RemoveAllListeners();

            // Dropping the subscribers means a later Init starts with no external listeners on
            // either event.
            OnBack = null;
            OnQuestAccepted = null;
        }

        private void OnEnable()
        {
            // The tutorial is refreshed both when the panel appears and when it hides. The null
            // check covers the case where the injected field is unset.
            if (globalViewModel != null)
                globalViewModel.DispatchOnUpdateTutorial();
        }

        private void OnDisable()
        {
            if (globalViewModel != null)
                globalViewModel.DispatchOnUpdateTutorial();
        }

        public void SetCharacter(CharacterConfig c)
        {
            viewModel.SetCharacter(c);
        }

        public void AcceptSelectedQuest(bool dispatchAcceptedEvent = false, string[] friendCharacterIds = null)
        {
            // The command is built by hand, so it is injected explicitly before CanExecute is
            // checked.
            var command = new MakeQuestAvailableCommand(viewModel.Quest, quests.grindQuestModel, friendCharacterIds:friendCharacterIds);
            command.Inject();
            if (command.CanExecute)
            {
                commandExecutor.Execute(command);
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                command.ExecutionErrors.ForEach(x => sb.AppendLine(x.message));
                // When the command cannot run, every execution error message goes on its own line
                // of the exception, and nothing after this point runs.
                throw new Exception("Quest " + viewModel.Quest.name + " can not be started\n" + sb.ToString());
            }
            // OnQuestAccepted fires only after a successful execute and only when the caller asks
            // for it; the accept button passes true.
            if (dispatchAcceptedEvent)
                OnQuestAccepted.Dispatch(viewModel.Quest);
        }

        public void OnButtonHandler()
        {
            UpdateQuest();
        }

        public void OnPremiumButtonHandler()
        {
            UpdateQuest(true);
        }

        private void UpdateQuestView()
        {
            // Until a character is set, updates leave the panel untouched.
            if (!viewModel.HasCharacter)
                return;

            UpdareRewards();
            

            questTitle.TextKey              = viewModel.QuestTitle;
            questDescription.TextKey        = viewModel.QuestDescription;
            questCharacter.sprite           = viewModel.QuestCharacterSprite;
            levelValueText.TextKey = viewModel.IsMaxLevelReached ? "resources.cap_max" : viewModel.Level.ToString();
            progressBar.value = !viewModel.IsMaxLevelReached ? viewModel.ProgressBarValue : progressBar.maxValue;

            durationValue.text = viewModel.QuestDuration;
            changeLocationTooltip.gameObject.SetActive(viewModel.IsChangeLocationTooltipActive);
            // The single-coop-quest tooltip appears only when the view model flags it and the
            // current quest is coop.
            onlyOneCoopQuestTooltip.gameObject.SetActive(viewModel.IsOnlyOneCoopQuestTooltipActive && viewModel.Quest.isCoop);

            var hasRequiredGameResource = viewModel.HasQuestConditionGameResource;
            requiredResourcePanel.SetActive(hasRequiredGameResource);
            if (hasRequiredGameResource)
            {
                requiredResourceImage.sprite = viewModel.RequiredResourceImage;
                requiredResourceText.text = viewModel.RequiredResourceText;
            }
           

            // IsPremium decides which reroll button is visible: the diamond button with its price,
            // or the plain one. The price text is written in either case.
            var useDiamonds = viewModel.IsPremium;
            nextQuest.gameObject.SetActive(!useDiamonds);
            nextQuestPremium.gameObject.SetActive(useDiamonds);
            nextQuestPrice.gameObject.SetActive(useDiamonds);
            nextQuestPrice.text = viewModel.NextQuestPriceText;

            var isCoopQuest = viewModel.IsCoop;

            timerPanelDurationValue.text = viewModel.QuestDuration;

            // The timer panel shows only for non-coop quests that have a non-empty duration.
            timerPanel.gameObject.SetActive(!isCoopQuest && !string.IsNullOrEmpty(viewModel.QuestDuration));
            acceptQuestButton.gameObject.SetActive(!isCoopQuest);
            acceptQuestButton.interactable = viewModel.IsQuestCanBeStarted;

            coopRequirements.gameObject.SetActive(isCoopQuest);

            var isConnected = viewModel.IsConnected;
            connectPanel.gameObject.SetActive(isCoopQuest && !isConnected);

            acceptCoopQuestButton.gameObject.SetActive(isCoopQuest);
            // The coop accept button needs a connection and no change-location tooltip. The
            // single-coop-quest flag then forces it off regardless of those.
            acceptCoopQuestButton.interactable = isConnected && !viewModel.IsChangeLocationTooltipActive;
            if (viewModel.IsOnlyOneCoopQuestTooltipActive)
                acceptCoopQuestButton.interactable = false;

            // The label key comes from comparing the count text with "1". For example, "1" picks
            // the single-friend key, and "3" picks the plural key and shows "0/3".
            acceptCoopQuestButton.GetComponentInChildren<StandardText>(true).TextKey = viewModel.CoopFriendsCountText == "1" ? "coopquest.callsinglefriend" : "coopquest.callfriends";
            coopFriendsCount.TextKey = string.Format("0/{0}", viewModel.CoopFriendsCountText);
        }

        private void UpdareRewards()
        {
            coopMultiplierText.TextKey = viewModel.GetPlayerRewards();

            var rewards = viewModel.GetRewards();

            this.rewardsWidget
                .gameObject.SetActive(!viewModel.IsCoop);
            coopRewardsParent
                .gameObject.SetActive(viewModel.IsCoop);
            coopRewardsWidget
                .gameObject.SetActive(viewModel.IsCoop);

            // Only the widget that matches the quest type is reset and filled; the other one is
            // hidden.
            var rewardsWidget = !viewModel.IsCoop ? this.rewardsWidget : this.coopRewardsWidget;
            rewardsWidget.Reset();
            foreach (var r in rewards)
            {
                var w = rewardsWidget.AddReward(r.Value, r.resource, null, string.Empty, true);
                // Coop reward values are drawn in the configured bonus color.
                if (viewModel.IsCoop)
                    w.ValueColor = gameConfig.rewardsWidgetBonusColor;
            }
                
        }

        private void UpdateQuest(bool showConformation = false)
        {
            // The command targets the current quest's character. CanExecute is checked before any
            // confirmation, so a player without enough resources gets the diamonds out-of-resource
            // popup instead of a confirm dialog.
            var command = new UpdateAvailableGrindQuestsCommand(true, new[] { viewModel.Quest.relationshipCharacter });
            command.Inject();
            if (command.CanExecute == false)
            {
                var popup = popupManager.Show<IOutOfResourcePopup>(null, dimm: true, darkBackground: true, captureTouches: false, screenOverlay: true);
                popup.InitView(FenbeVex.Enums.GameResourceEnum.Diamonds);
                return;
            }


            if (showConformation)
            {
                var popup = popupManager.Show<ConfirmPopup>(null, dimm: true, darkBackground: true, captureTouches: false, screenOverlay: true);
                // Confirming calls UpdateQuest with no confirmation, which rebuilds the command
                // and checks it again before executing.
                popup.SetData("confirm.popup.new.relationship.quest.title", "confirm.popup.new.relationship.quest.message", () => UpdateQuest(), null);
            }
            else
            {
                commandExecutor.Execute(command);
                // The view model is invalidated only after the command has executed.
                viewModel.Invalidate();
            }
        }

        private void OnAcceptQuestHandler()
        {
            AcceptSelectedQuest(true);
        }

        #region CoopQuest functionality

        private void OnAcceptCoopQuestButtonHandler()
        {
        }

        private void ShowCoopSelectorView()
        {
        }

        private void OnCoopQuestAcceptedHandler(string[] friendCharacterIds = null)
        {
        }

        private void OnConnectHandler()
        {
            viewModel.Login();
            // The button stays disabled after a login request until the view model raises
            // OnConnected, which runs OnConnectedHandler to re-enable it.
            connectButton.interactable = false;
        }

        private void OnConnectedHandler()
        {
            if (connectButton != null)
                connectButton.interactable = true;
        }

        #endregion

        private void OnBackButtonHandler()
        {
            // The back button only raises OnBack; navigation is left to the subscribers.
            OnBack.Dispatch();
        }
    }
}
