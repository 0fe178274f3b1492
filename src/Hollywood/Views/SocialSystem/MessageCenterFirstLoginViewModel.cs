/*
 * Builds the message-center entry for the first social-login reward. The title comes from a fixed
 * localized key and the rewards from gameConfig.firstTimeFBLoginReward. Collecting records the
 * FirstFaceBookLogin checkpoint and the collected flag before returning the reward command.
 */
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Localization;
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.CheckpointSystem;

namespace Hollywood.Views.SocialSystem
{
    public class MessageCenterFirstLoginViewModel : MessageCenterItemViewModel, Injectable
    {
        #region InjectedProperties

        [Inject]
        private GameConfig gameConfig;

        [Inject]
        private ILocalizationManager localizationManager;

        [Inject]
        private IResourceUtils resUtils;

        [Inject]
        private ICheckpointModel checkPointModel;

        [Inject]
        private ISocialSystemModel socialSystemModel;

        #endregion

        public MessageCenterFirstLoginViewModel(SocialSystemMessage message)
        {
            this.Inject();

            //prepare data
            Title = string.Format(localizationManager.Get("messageCenterPopupView_first_login_reward"));
            SetRewards();
        }

        #region Private

        private void SetRewards()
        {
            Transactions = gameConfig.firstTimeFBLoginReward;
        }

        #endregion

        #region MessageCenterItemViewModel

        /// <summary>
        /// The checkpoint and FirstLoginCollected are set when the command is created, not when it
        /// runs. MessageCenterIconView keeps its notification pip lit while this checkpoint is
        /// missing.
        /// </summary>
        public override Command ApplyCollectMessageCommand()
        {
            ApplyCheckpoint();
            return new ApplyFirstLoginRewardCommand(Transactions);
        }

        #endregion

        #region Private

        private void ApplyCheckpoint()
        {
            // Stores the value 1. MessageCenterIconView checks only whether this checkpoint
            // exists.
            checkPointModel.Update("FirstFaceBookLogin", 1);
            socialSystemModel.FirstLoginCollected = true;
        }

        #endregion

        #region MessageCenterItemViewModel

        public override bool RewardsPanelActive => true;
        public override bool OkButtonActive => true;
        public override bool InvitationRewardsActive => false;

        #endregion
    }
}
