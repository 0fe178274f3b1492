/*
 * A condition node whose check returns true in every case. The blackboard character is used only
 * to build the info label shown for the node.
 */
using NodeCanvas.Framework;
using FenbeVex.Configs;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class IfDateCharacterCanBeStartedCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        public IfDateCharacterCanBeStartedCondition() : base()
        {
        }

        protected override string info
        {
            get
            {
                return $"Date with {character} can be started";
            }
        }

        protected override bool OnCheck()
        {
            return true;
        }
    }
}
