/*
 * Graph action that stores the tutorial config's dating character in the saveCharacterAs
 * blackboard variable and ends immediately, without running any command.
 */
using FenbeVex.Configs;
using NodeCanvas.Framework;

namespace FenbeVex.RomanceSystem
{
    public class InitRomanceTutorialAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> saveCharacterAs;

        protected override string info => "Init and save " + saveCharacterAs;

        protected override void OnExecute()
        {
            saveCharacterAs.value = model.TutorialModel.Config.datingCharacter;
            EndAction();
        }
    }
}
