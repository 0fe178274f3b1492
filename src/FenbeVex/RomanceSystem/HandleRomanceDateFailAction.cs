/*
 * Shows the date-failed popup for a character through a HandleDateCompleteOrFailHelper. The helper
 * receives the configured dateFailTransaction rewards, the replay cost, the current milestone's
 * breakup points for an unfinished date, and the date progress. The action finishes only when the
 * helper raises OnDone.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Configs;
    using FenbeVex.UserResourceEngine.Models;
    using FenbeVex.IoC;
    using FenbeVex.Utilities;
    using NodeCanvas.Framework;
    using UnityEngine;

    public class HandleRomanceDateFailAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [Inject]
        private IGameResourceModel resModel;

        private HandleDateCompleteOrFailHelper helper;

        protected override string info
        {
            get { return "Handle date fail: " + character; }
        }

        protected override void OnExecute()
        {
            helper = new HandleDateCompleteOrFailHelper();
            helper.Inject();

            helper.character = character.value;
            helper.resourceRewards = model.Config.dateFailTransaction;
            helper.replayCost = !model.TutorialModel.isComplete ? 0 : model.Config.replayCost;

            RomanceCharacterData characterData = model.GetCharacterData(character.value.id);
            RomanceCharacterMilestoneConfig milestoneConfig = model.GetMilestoneConfig(character.value.id, characterData.milestoneLevel);
            // The failure value comes straight from the current milestone config; unlike the
            // complete path, it is not scaled by progress.
            int newBreakupPoints = milestoneConfig.breakupPointsWhenPlayerFailsToFinishDate;
            helper.breakupPoints = newBreakupPoints;

            helper.characterData = model.GetCharacterData(character.value.id);
            helper.dateProgress = model.GetDateProgress(helper.characterData.dateData.points);
            // A failed date earns no relationship points and carries no dialog options or jealousy
            // popup config.
            helper.relationshipPoints = 0;
            helper.dialogOptions = null;
            helper.jealousyPopupConfig = null;

            helper.OnDone += () => EndAction(true);
            helper.ShowFailedPopup();
        }
    }
}
