/*
 * Accepts a temptation by executing a RomanceTemptationAcceptCommand built from the blackboard
 * character and date config, then ends with success.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTemptationAcceptAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<CharacterConfig> character;
        [BlackboardOnly]
        public BBParameter<RomanceDateConfig> date;

        [Inject]
        private ICommandExecutor commandExecutor;

        protected override string info
        {
            get { return "Temptation accept for " + character; }
        }

        protected override void OnExecute()
        {
            // Only the character config's id is passed, while the date config is handed over as
            // the object itself.
            var cmd = new RomanceTemptationAcceptCommand(character.value.id, date.value);
            cmd.Inject();
            commandExecutor.Execute(cmd);
            EndAction(true);
        }
    }
}
