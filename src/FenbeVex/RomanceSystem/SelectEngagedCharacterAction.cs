/*
 * Finds a datable character whose current milestone is engaged or beyond and writes that
 * character's config to the blackboard. The variable is left unchanged when no character matches,
 * and the task ends with success either way.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;
using FenbeVex.IoC;
using System.Collections.Generic;

namespace FenbeVex.RomanceSystem
{
    public class SelectEngagedCharacterAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> saveEngagedCharacterAs;

        [Inject]
        private ICharacterCollectionConfig characterCollectionConfig;
        
        protected override string info
        {
            get { return "Select engaged character as "  + saveEngagedCharacterAs; }
        }

        protected override void OnExecute()
        {
            var id = GetCharacterByMilestone(RomanceMajorMilestone.Engaged);

            if (id != null)
            {
                var characterConfig = characterCollectionConfig.GetCharacterConfig(id);
                saveEngagedCharacterAs.value = characterConfig;
            }

            EndAction(true);
        }

        /// <summary>
        /// Returns the id of the first character, in RomanceCharacters' enumeration order, that
        /// appears in DatabaleCharacters and whose current milestone config has a major milestone
        /// at or above state. The enum comparison uses the underlying values, and the result is
        /// null when nothing qualifies.
        /// </summary>
        public string GetCharacterByMilestone(RomanceMajorMilestone state)
        {
            var databaleCharacters = model.DatabaleCharacters;

            foreach (KeyValuePair<string, RomanceCharacterData> kvp in model.RomanceCharacters)
            {
                var characterId = kvp.Key;

                if (!databaleCharacters.Contains(characterId))
                {
                    continue;
                }

                var characterData = kvp.Value;
                var milestoneConfig = model.GetMilestoneConfig(characterId, characterData.milestoneLevel);
                var majorMilestone = milestoneConfig.majorMilestone;

                if (majorMilestone >= state)
                {
                    return characterId;
                }
            }

            return null;
        }
    }
}
