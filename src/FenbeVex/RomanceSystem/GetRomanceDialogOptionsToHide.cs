/*
 * Builds the list of dialog options, stored as int values, that must stay hidden for a character
 * at its current milestone level. Only Kiss and Invite are checked. Each one is hidden while the
 * character has not yet passed the milestone that unlocks it, except when the current milestone
 * gates on that same option.
 */
namespace FenbeVex.RomanceSystem
{
    using FenbeVex.DialogEngine.Scripts;
    using FenbeVex.Configs;
    using NodeCanvas.Framework;
    using System.Collections.Generic;

    public class GetRomanceDialogOptionsToHide : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        [BlackboardOnly]
        public BBParameter<List<int>> saveDialogOptionsToHideAs;

        protected override string info
        {
            get { return string.Format("Get dialog options to hide for {0} and save as {1}", character, saveDialogOptionsToHideAs); }
        }

        protected override void OnExecute()
        {
            RomanceCharacterData characterData = model.GetCharacterData(character.value.id);

            // A fresh list is made on each run, so options saved by an earlier run are never kept.
            saveDialogOptionsToHideAs.value = new List<int>();

            RomanceCharacterMilestoneConfig milestoneConfig = model.GetMilestoneConfig(character.value.id, characterData.milestoneLevel);
            RomanceCharacterMilestonesConfig milestonesConfig = model.GetMilestonesConfig(character.value.id);
            List<RomanceDialogOption> options = new List<RomanceDialogOption>{ RomanceDialogOption.Kiss, RomanceDialogOption.Invite };

            int currentMilestone = characterData.milestoneLevel;
            foreach (RomanceDialogOption option in options)
            {
                int unlockedAt = OptionUnlocksAt(option, milestonesConfig);
                if (unlockedAt == -1) continue;
                // Example: Kiss unlocks at index 2. At level 3 it is shown, at level 1 it is
                // hidden, and at level 2 it is hidden unless that milestone's dialogOptionGate is
                // Kiss.
                if (currentMilestone > unlockedAt) continue;

                if (milestoneConfig.dialogOptionGate != option)
                    saveDialogOptionsToHideAs.value.Add((int)option);
            }

            EndAction(true);
        }

        /// <summary>
        /// Returns the index of the first milestone whose unlockDialogOption matches. It returns -1
        /// when no milestone unlocks the option, and the caller then never hides that option.
        /// </summary>
        private int OptionUnlocksAt(RomanceDialogOption option, RomanceCharacterMilestonesConfig milestonesConfig)
        {
            for (int i = 0; i < milestonesConfig.characterMilestonesConfig.Length; i++)
            {
                RomanceCharacterMilestoneConfig milestone = milestonesConfig.characterMilestonesConfig[i];
                if (milestone.unlockDialogOption == option) return i;
            }

            return -1;
        }
    }
}
