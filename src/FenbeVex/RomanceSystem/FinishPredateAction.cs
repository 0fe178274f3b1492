/*
 * Node action for the pre-date flow. It reads the character config from the blackboard key
 * character and runs a RomanceStartDateCommand for it through the injected command executor.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using ParadoxNotion.Design;
using NodeCanvas.Framework;
using UnityEngine.Scripting;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem/Pre-date"), Name("Finish Date Preparation")]
    public class FinishPredateAction : ActionTask
    {
        [Inject]
        private ICommandExecutor commandExecutor = default;

        protected override void OnExecute()
        {
            var character = blackboard.GetValue<CharacterConfig>("character");
            this.commandExecutor.Execute(new RomanceStartDateCommand(character));
        }
    }
}
