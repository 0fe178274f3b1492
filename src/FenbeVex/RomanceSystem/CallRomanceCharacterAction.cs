/*
 * Node task that schedules the next call time and then marks the blackboard character as called in
 * the romance model.
 */
using FenbeVex.Common;
using FenbeVex.Configs;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class CallRomanceCharacterAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;

        protected override string info
        {
            get { return string.Format("Call " + character); }
        }

        protected override void OnExecute()
        {
            // RandomCallTimeAction is a helper, not a node. Once it is injected, Set stores the
            // current time plus a random delay as the model's call timestamp, and this happens
            // before CallCharacter runs.
            var action = new RandomCallTimeAction();
            action.Inject();
            action.Set();

            model.CallCharacter(character.value.id);
            EndAction(true);
        }
    }
}
