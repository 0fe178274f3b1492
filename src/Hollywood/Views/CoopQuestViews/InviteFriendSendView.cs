/*
 * A popup that sets localization keys for its title, reward description and description. It shows
 * the minimum value of the first friend-invite reward entry from Config as the reward amount.
 */
using Hollywood.Configs;
using FenbeVex.Controls;
using FenbeVex.Core.SocialSystem;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Hollywood.Views.CoopQuestViews
{
    public class InviteFriendSendView : PopupView
    {
        [SerializeField] private StandardText rewardDescriptionText;
        [SerializeField] private StandardText rewardAmountText;
        [SerializeField] private Slider rewardSlider;
        [SerializeField] private StandardText descriptionText;

        [Inject] private ISocialSystemModel socialSystemModel;
        [Inject] private Config config;

        public override void Init()
        {
            base.Init();
            
            // headerText is inherited from PopupView.
            headerText.TextKey = "invitefriendsendview.title";
            rewardDescriptionText.TextKey = "invitefriendsendview.rewarddescription";
            // Assigned as plain text rather than as a key, and it reads index 0, so the config
            // needs at least one reward entry.
            rewardAmountText.text = config.Game.friendInviteReward[0].minValue.ToString();
            descriptionText.TextKey = "invitefriendsendview.description";
        }
        
    }
}
