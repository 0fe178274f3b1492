/*
 * Shows the milestone level-up popup for a character and applies its rewards once the popup
 * closes. OnExecute gathers view data and the current and next milestone configs. It fills the
 * popup with the next-milestone hint, the configured resource rewards plus any relationship points
 * earned, and notices for an unlocked dialog option or errand. It also loads the character model
 * into the popup asynchronously. When the popup finishes hiding, the rewards go to a
 * RomanceTriggerDateCommand, a progress points popup may follow, and only then does the task end
 * with success.
 */
using NodeCanvas.Framework;
using Hollywood.Views.RomanceViews;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.UI;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using System;

namespace FenbeVex.RomanceSystem
{
    public class ShowRomanceMilestoneLevelupPopupAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private PopUpManager popUpManager;

        [Inject]
        private ICommandExecutor commandExecutor;

        [Inject]
        private IContainer container;

        [Inject]
        private ICharacterFactory characterFactory;

        [Inject]
        private ILocalizationManager localization;

        protected override string info
        {
            get { return "Show milestone levelup popup for " + character; }
        }

        protected override void OnExecute()
        {
            var milestoneDataHelper = new RomanceCharacterMilestoneViewDataHelper();
            container.Inject(milestoneDataHelper);
            // The helper receives its dependencies from the container before Get builds the view
            // data.
            var data = milestoneDataHelper.Get(character.value.id);
            var characterData = model.GetCharacterData(character.value.id);
            var milestoneConfig = model.GetMilestoneConfig(character.value.id, characterData.milestoneLevel);
            // When there is no config for the next level, the popup gets no next-milestone hint
            // below.
            var nextMilestoneConfig = model.GetMilestoneConfig(character.value.id, characterData.milestoneLevel + 1);
            var resourceRewards = milestoneConfig.resourceRewardTransactions.ToList();

            // Prepare the information
            var popup = popUpManager.Show<IRomanceMilestoneLevelupPopup>();
            // The popup is shown before its data is set, and every call below fills an already
            // open popup.
            popup.SetData(data);

            if (nextMilestoneConfig != null)
            {
                // Any major milestone other than None counts as a major level-up.
                var isMajorLevelup = (nextMilestoneConfig.majorMilestone != RomanceMajorMilestone.None);

                if (isMajorLevelup)
                {
                    popup.ShowNextMajorLevelupMilesone();
                }
                else
                {
                    popup.ShowNextMinorLevelupMilesone();
                }
            }

            // Show rewards, the ones in config and the points during the levelup
            if (characterData.nextLevelRelationshipPoints > 0)
            {
                var rp = character.value.relationShipPoints;
                var relationshipPoints = characterData.nextLevelRelationshipPoints;
                // Earned relationship points are shown and granted like any config reward; for
                // example, 50 points add a transaction with minValue 50 for the character's
                // relationship points resource.
                var transaction = new GameResourceTransaction() { minValue = relationshipPoints, resource = rp };
                resourceRewards.Add(transaction);
            }

            foreach (var reward in resourceRewards)
            {
                popup.AddReward(reward.minValue, reward.resource, reward.resource.sprite);
            }

            // Other actions unlocked
            if (milestoneConfig.unlockDialogOption != RomanceDialogOption.None)
            {
                // The enum member name starts the text as it is, while the character name is
                // localized.
                var description = string.Format("{0} action is now unlocked with {1}!", milestoneConfig.unlockDialogOption.ToString(), localization[character.value.characterName]);
                var dialogOptionConfig = model.Config.dialogOptions.Find(x => x.dialogOption == milestoneConfig.unlockDialogOption);
                var sprite = dialogOptionConfig.unlockSprite;
                popup.AddReward(null, sprite, description);
            }

            // Show errand unlock
            if (milestoneConfig.unlockErrand)
            {
                // The {character} placeholder in the translated text is replaced with the
                // localized character name.
                var description = model.Config.errandUnlockTextLong.Translate().Replace("{character}", localization[character.value.characterName]);
                var sprite = model.Config.errandUnlockIcon;
                popup.AddReward(null, sprite, description);
            }

            // Load and show the character
            characterFactory.LoadBundleAndCreateCharacter(character.value, null, null, (CharacterView characterView) =>
            {
                // Runs when loading finishes, which may be after the popup is already on screen.
                popup.SetCharacter(characterView);
            });

            // Add hide handler
            popup.OnHideComplete += (x) =>
            {
                // Apply the rewards to the character data
                var show = (characterData.nextLevelRelationshipPoints > 0);
                // The show flag above is read before this command runs, so the command cannot
                // change whether the progress popup follows. The reward list, including any
                // relationship point transaction, is applied only after the player closes the
                // popup.
                var cmd = new RomanceTriggerDateCommand(character.value, resourceRewards, 0, 0);
                cmd.Inject();
                commandExecutor.Execute(cmd);

                if (show)
                {
                    ShowProgressPointsPopup();
                }

                EndAction(true);
            };
        }

        /// <summary>
        /// Opens the progress points popup without waiting for it to close; the calling handler
        /// ends the task right after this returns.
        /// </summary>
        private void ShowProgressPointsPopup()
        {
            var characterDataHelper = new RomanceInterestCharacterViewDataHelper();
            container.Inject(characterDataHelper);
            var data = characterDataHelper.Get(character.value.id);

            var popup = popUpManager.Show<IRomanceProgressPointsPopup>();
            popup.SetData(data);
        }
    }
}
