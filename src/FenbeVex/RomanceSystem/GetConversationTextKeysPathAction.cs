/*
 * Node task that stores the text-key resource path for the blackboard character on the blackboard,
 * then succeeds.
 */
using FenbeVex.Configs;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class GetConversationTextKeysPathAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<string> savePathAs;

        protected override string info
        {
            get { return "Save " + savePathAs + " for " + character; }
        }

        protected override void OnExecute()
        {
            // Appends the character id to a fixed folder, so an id of c1 gives
            // Data/RomanceConfigs/TextKeys/c1.
            var path = "Data/RomanceConfigs/TextKeys/" +
                       character.value.id;

            savePathAs.value = path;
            EndAction(true);
        }
    }
}
