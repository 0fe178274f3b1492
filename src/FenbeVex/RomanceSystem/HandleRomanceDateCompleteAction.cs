/*
 * Shows the date-complete popup for a character after working out what the date earned and what it
 * costs in breakup points. A HandleDateCompleteOrFailHelper receives the character, the configured
 * completion rewards, the pending transactions that are not relationship points, the replay cost,
 * the date progress, the relationship points, the breakup points and the sum of pending
 * relationship points. The action stays running until the helper raises OnDone.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.Controller;
    using System.Collections.Generic;
    using FenbeVex.Configs;
    using FenbeVex.IoC;
    using FenbeVex.UserResourceEngine.Configs;
    using FenbeVex.UserResourceEngine.Models;
    using FenbeVex.Utilities;
    using NodeCanvas.Framework;
    using Hollywood.Configs;
    using UnityEngine;

    public class HandleRomanceDateCompleteAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [BlackboardOnly]
        public BBParameter<List<RomanceDialogOption>> dialogOptions;

        [BlackboardOnly]
        public BBParameter<List<GameResourceTransaction>> pendingTransactions;

        [Inject]
        private IGameResourceModel resModel;

        [Inject]
        private Config config;

        /// <summary>
        /// A new helper is created on each execution and kept in a field so it lives as long as its
        /// popup is open.
        /// </summary>
        private HandleDateCompleteOrFailHelper helper;

        protected override string info
        {
            get { return string.Format("Handle date complete: {0}; {1}; {2}", character, dialogOptions, pendingTransactions); }
        }

        /// <summary>
        /// Points are the date progress times 100, rounded up, plus the configured points for each
        /// selected dialog option. A character whose milestone state is Gate earns 0.
        /// </summary>
        private int GetRelationshipPoints(float dateProgress)
        {
            RomanceCharacterData romanceCharacter = model.GetCharacterData(character.value.id);
            if (romanceCharacter.milestoneState == RomanceMilestoneState.Gate)
            {
                return 0;
            }

            int points = Mathf.CeilToInt(dateProgress * 100f);

            foreach (RomanceDialogOption selectedDialogOption in dialogOptions.value)
            {
                // A selected option with no matching config adds nothing. Example: progress 0.754
                // gives 76, and two options worth 5 and 10 bring the total to 91.
                RomanceDialogOptionConfig dialogOptionConfig = model.Config.dialogOptions.Find(x => x.dialogOption == selectedDialogOption);
                if (dialogOptionConfig != null)
                {
                    points += dialogOptionConfig.points;
                }
            }

            return points;
        }

        /// <summary>
        /// Sums the values of pending transactions whose resource type is RelationshipPoints. A
        /// null pending list, or one with no such transactions, gives 0.
        /// </summary>
        private int GetNextLevelRelationshipPoints()
        {
            if (pendingTransactions.value == null)
            {
                return 0;
            }

            List<GameResourceTransaction> milestonesTransactions = pendingTransactions.value.FindAll(x => x.resource.type == GameResourceType.RelationshipPoints);
            if (milestonesTransactions != null && milestonesTransactions.Count > 0)
            {
                int sum = 0;
                foreach (GameResourceTransaction transaction in milestonesTransactions)
                {
                    sum += transaction.Value;
                }
                return sum;
            }

            return 0;
        }

        /// <summary>
        /// Copies the configured dateCompleteTransaction entries into a new list; the list stays
        /// empty when none are configured.
        /// </summary>
        public IList<GameResourceTransaction> GetTransactions()
        {
            List<GameResourceTransaction> transactions = new List<GameResourceTransaction>();

            if (model.Config.dateCompleteTransaction != null)
            {
                transactions.AddRange(model.Config.dateCompleteTransaction);
            }

            return transactions;
        }

        /// <summary>
        /// Returns the pending transactions that are not RelationshipPoints. Those are reported
        /// through GetNextLevelRelationshipPoints instead, so no pending transaction is counted
        /// twice.
        /// </summary>
        public IList<GameResourceTransaction> GetPendingTransactions()
        {
            List<GameResourceTransaction> transactions = new List<GameResourceTransaction>();
            if (pendingTransactions.value != null)
            {
                List<GameResourceTransaction> sum = pendingTransactions.value.FindAll(x => x.resource.type != GameResourceType.RelationshipPoints);
                transactions.AddRange(sum);
            }

            return transactions;
        }

        protected override void OnExecute()
        {
            helper = new HandleDateCompleteOrFailHelper();
            helper.Inject();

            helper.character = character.value;
            helper.resourceRewards = GetTransactions();
            helper.pendingTransactions = GetPendingTransactions();
            // Replaying costs nothing until the tutorial is complete.
            helper.replayCost = !model.TutorialModel.isComplete ? 0 : model.Config.replayCost;

            RomanceCharacterData characterData = model.GetCharacterData(character.value.id);
            RomanceCharacterMilestoneConfig milestoneConfig = model.GetMilestoneConfig(character.value.id, characterData.milestoneLevel);
            int breakupPointsReductionForDate = milestoneConfig.breakupPointsReductionForDate;

            helper.characterData = model.GetCharacterData(character.value.id);
            helper.dateProgress = model.GetDateProgress(helper.characterData.dateData.points);

            helper.relationshipPoints = GetRelationshipPoints(helper.dateProgress);
            // Breakup points are zero or negative. The reduction comes from the current milestone
            // config: 91 relationship points with a reduction of 2 give -182, and a Gate milestone
            // gives 0.
            int breakupPoints = -Mathf.Abs(helper.relationshipPoints * breakupPointsReductionForDate);
            helper.breakupPoints = breakupPoints;
            helper.nextLevelRelationshipPoints = GetNextLevelRelationshipPoints();
            helper.dialogOptions = dialogOptions.value;
            helper.jealousyPopupConfig = model.Config.jealousyPopupConfig;
            helper.uniqueFurnitureConfig = model.Config.uniqueFurnitureConfig;

            // EndAction waits for the helper, so the graph does not move on while the popup is
            // shown.
            helper.OnDone += () => EndAction(true);
            helper.ShowCompletePopup();
        }
    }
}
