/*
 * Decides whether a character's current date progress is above a threshold set for one dialog
 * option. Until the tutorial is complete, the check passes unconditionally. After that, the model
 * turns the character's stored date points into a progress value, and that value is compared with
 * the threshold from the config entry for this character and dialog option.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class IfDateProgressGreatherThanCharacterThresholdCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        public BBParameter<RomanceDialogOption> dialogOption;

        protected override string info
        {
            get
            {
                return $"Date progress greather than {character} threshold {dialogOption}";
            }
        }

        protected override bool OnCheck()
        {
            if (!this.model.TutorialModel.isComplete)
            {
                return true;
            }

            RomanceCharacterData data = this.model.GetCharacterData(this.character.value.id);
            float percentage = this.model.GetDateProgress(data.dateData.points);

            // Takes the first configured romance character whose character equals the blackboard
            // one. A missing entry leaves the default threshold in place.
            RomanceCharacter romanceCharacter = this.model.Config.romanceCharacters.Find(x => x.character == this.character.value);
            // Default used when there is no character entry, no threshold list, or no entry for
            // this option. The test is strictly greater, so progress 0.3 against 0.3 gives false.
            float threshold = 0.3f;
            if (romanceCharacter != null && romanceCharacter.endDateOptionThresholds != null)
            {
                RomanceDialogOptionThresholdConfig thresholdConfig = romanceCharacter.endDateOptionThresholds.Find(x => x.dialogOption == this.dialogOption.value);
                if (thresholdConfig != null)
                {
                    threshold = thresholdConfig.threshold;
                }
            }

            return percentage > threshold;
        }
    }
}
