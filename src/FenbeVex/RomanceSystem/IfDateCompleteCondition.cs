/*
 * A condition node that compares the character's stored date points with the configured completion
 * threshold. While the romance tutorial is incomplete, it returns true without looking at any
 * points.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class IfDateCompleteCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        public IfDateCompleteCondition() : base()
        {
        }

        protected override string info
        {
            get
            {
                return $"Date complete: {character}";
            }
        }

        protected override bool OnCheck()
        {
            if (!model.TutorialModel.isComplete)
            {
                return true;
            }
            var characterData = model.GetCharacterData(character.value.id);
            int targetPoints = characterData.dateData.points;
            // The comparison is strictly greater than. With a threshold of 50, exactly 50 points
            // still counts as not complete.
            return targetPoints > model.Config.requiredPointsToCompleteADate;
        }
    }
}
