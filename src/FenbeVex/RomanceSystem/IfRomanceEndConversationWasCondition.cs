/*
 * Compares the first entry of a blackboard tag list with a single expected tag.
 */
using NodeCanvas.Framework;
using System.Collections.Generic;
using ParadoxNotion.Design;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceEndConversationWasCondition : RomanceCondition
    {
        [BlackboardOnly]
        public BBParameter<List<string>> tags;
        public BBParameter<string> tag;

        protected override string info
        {
            get
            {
                return $"Conversation was {this.tag} from {this.tags}";
            }
        }

        protected override bool OnCheck()
        {
            // Only index 0 is read, so the list must hold at least one element. Later tags have no
            // effect.
            string t = this.tags.value[0];
            return t == this.tag.value;
        }
    }
}
