/*
 * Popup for choosing friends to invite: it shows progress toward an install-count reward and
 * filters the friend list by typed name. Init wires the listeners, builds the reward model from
 * the current install count and configured rewards, fills the list with invitable friends when
 * there are any, and sets the invite button state. Pressing invite sends the selected ids and
 * waits for one reply; the reply handler unsubscribes, hides the popup (Hide runs Uninit first)
 * and shows a success or failure popup unless the request was cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Hollywood.Configs;
using Hollywood.Views.CoopQuestViews.FriendsList;
using Hollywood.Views.Rewards;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FinalTeam =  Hollywood.Configs.Config;

namespace Hollywood.Views.CoopQuestViews
{
    public class InviteFriendsSelectorView : FenbeVex.UI.PopupView
    { 
        /// <summary>
        /// Filled with installs count and max installs, e.g. 3 and 5 give "3/5".
        /// </summary>
        private const string selectedFriendsCountFromat = "{0}/{1}";

        [SerializeField] private StandardText descriptionText;
        [SerializeField] private ExtendedButton inviteButton;
        [SerializeField] private InputField filterInputField;
        [SerializeField] private Text filterInputFieldPlaceHolderText;
        [SerializeField] private ExtendedButton filterInputFieldClearButton;
        [SerializeField] private StandardText rewardAmountText;
        [SerializeField] private Slider rewardSlider;
        [SerializeField] private RewardsWidget rewardsWidget;
        [SerializeField] private FriendListView friendListView;
        
        [Inject] private ISocialSystemModel socialSystemModel;
        [Inject] private PopUpManager popupManager;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private FinalTeam config;
        [Inject] private ILocalizationManager localizationManager;
        [Inject] private Assets.Hollywood.Views.ViewUtil viewUtils;

        /// <summary>
        /// Stays null when the social model reports no invitable friends, so the friend list is
        /// then initialised with null.
        /// </summary>
        private IList<SocialSystemProfile> invitableFriends;
        private ISocialInviteRewardModel socialInviteRewardModel;
        private Regex regex;

        public override void Init()
        {
            base.Init();
            
            // A non-empty filter value is applied only if this matches somewhere in it, so non-empty
            // text with no word character leaves the list as it was; empty text clears the filter.
            regex = new Regex("(\\w+)( \\w)*");
            // Runs for each typed character; returning '\0' drops that character instead of
            // inserting it.
            filterInputField.onValidateInput += (input, charIndex, addedChar) => ValidateInput(addedChar, input, charIndex);
            
            headerText.TextKey = "inviteFriendsSelectorView.title";
            
            // Must exist before UpdateRewards below, which reads its counts and reward.
            socialInviteRewardModel = new SocialInviteRewardModel(socialSystemModel.InviteInstallsCount, config.Game.inviteFriendsRewardConfigs);

            filterInputFieldPlaceHolderText.text = localizationManager.Get("invitefriendsselectorview.emptyfilter");
            descriptionText.TextKey = "invitefriendsselectorview.description";
            
            filterInputField.onValueChanged.AddListener(OnFilterValueChanged);
            filterInputFieldClearButton.onClick.AddListener(OnFilterClearButtonClicked);

            inviteButton.onClick.AddListener(OnInviteButtonHandler);
            
            if (socialSystemModel.HasInvitableFriends)
            {
                invitableFriends = socialSystemModel.InvitableFriends;
            }
            
            UpdateRewards();
            friendListView.Init(invitableFriends, FriendListItem.FriendSelectorWidgetType.InviteFriends);
            // Subscribed after the list is initialised; the direct call that follows sets the
            // starting state, disabled while nothing is selected.
            friendListView.OnSelect += UpdateInviteButton;
            UpdateInviteButton();
        }

        public override void Uninit()
        {
            filterInputField.onValueChanged.RemoveAllListeners();
            filterInputFieldClearButton.onClick.RemoveAllListeners();
            // Null-conditional because the field stays unset when there were no invitable friends.
            invitableFriends?.Clear();
            
            base.Uninit();

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        public override void Hide()
        {
            // Uninit removes the filter and clear-button listeners before the base hide; the
            // invite reply handler relies on this path too.
            Uninit();
            base.Hide();
        }

        private void UpdateInviteButton()
        {
            inviteButton.interactable = friendListView.SelectedItems.Count > 0;
        }
        
        private void UpdateRewards()
        {
            // Cleared first so repeated calls do not add the same rewards twice.
            rewardsWidget.Reset();
            rewardAmountText.TextKey = string.Format(selectedFriendsCountFromat, socialInviteRewardModel.InstallsCount, socialInviteRewardModel.MaxInstallsCount);

            foreach (var value in socialInviteRewardModel.Reward.transactions)
            {
                rewardsWidget.AddReward(value.Value, value.resource, null, string.Empty, true);
            }

            // Max is set before value because a Unity Slider clamps value to its range, so 4 would
            // be cut to an older max of 3.
            rewardSlider.maxValue = socialInviteRewardModel.MaxInstallsCount;
            rewardSlider.value = socialInviteRewardModel.InstallsCount;
        }

        private void OnInviteButtonHandler()
        {
            var receiverIds = friendListView.SelectedItems.Select(x => x.FacebookId).ToArray();
            // Subscribed just before sending; the handler removes itself on the reply, so one
            // press gets one callback.
            socialSystemModel.OnRequestSent += OnInviteSentHandler;
            socialSystemModel.Invite(receiverIds);
        }

        private void OnInviteSentHandler(bool success, bool cancelled)
        {
            socialSystemModel.OnRequestSent -= OnInviteSentHandler;
            // Hides on every reply, including a cancelled one.
            Hide();

            // Success shows the sent popup, failure shows the failed popup, and a cancel shows
            // nothing.
            if (success && !cancelled)
            {
                popupManager.Show<InviteFriendSendView>(null, true, true, false, true);
            }
            else if (!cancelled)
            { 
                viewUtils.ShowInviteSentFailedPopup();
            }
        }

        private void OnFilterValueChanged(string value)
        {
            if (string.IsNullOrEmpty(value) || regex.IsMatch(value))
            {
                friendListView.FilterItemsByName(value);
            }
        }

        private char ValidateInput(char charToValidate, string input, int charIndex)
        {
            // Drops whitespace only as the first character: a space typed into an empty field is
            // ignored, but "a " is kept.
            if (char.IsWhiteSpace(charToValidate) && string.IsNullOrEmpty(input))
            {
                return '\0';
            }

            return charToValidate;
        }

        private void OnFilterClearButtonClicked()
        {
            filterInputField.text = string.Empty;
            // Setting text fires OnFilterValueChanged only when the text actually changes, so the
            // list is reset explicitly.
            friendListView.FilterItemsByName(string.Empty);
        }
    }
}
