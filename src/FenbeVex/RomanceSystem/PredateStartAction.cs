/*
 * Node action that launches a state machine for each unfinished pre-date task, the mandatory task
 * first and then the optional one. Each machine is named by its task id and attached to the
 * agent's transform. Its parameters are the task wrapper as data, the blackboard character, the
 * taskId, a locationId when the task config has a location, and the config's own parameters. The
 * action ends successfully at once without waiting for the machines.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Game.StateMachines;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem/Pre-date")]
    public class PredateStartAction : ActionTask
    {
        [BlackboardOnly]
        public BBParameter<PredateCharacterModel> model;

        [Inject]
        private IStateMachineHelper stateMachineHelper = default;

        protected override string info { get { return "Start with model " + model; } }

        protected override void OnExecute()
        {
            var tasks = new[] { this.model.value.MandatoryTask, this.model.value.OptionalTask };
            foreach (var task in tasks)
            {
                if (task.Data.finished)
                    continue;

                var parameters = new Dictionary<string, object>
                {
                    { "data", task },
                    { "character", blackboard.GetValue<CharacterConfig>("character") },
                    { "taskId", task.taskId }
                };

                if (task.Config.location != null)
                    parameters.Add("locationId", task.Config.location.id);

                var taskParameters = task.Config.Parameters;
                if (taskParameters != null)
                {
                    // Dictionary.Add throws if a task parameter reuses a key that is already set,
                    // such as data, character, taskId or locationId.
                    foreach (var parameter in taskParameters)
                        parameters.Add(parameter.Key, parameter.Value);
                }

                this.stateMachineHelper.InstantiateStateMachine(task.taskId, task.Config.StateMachine, agent.transform, parameters);
            }

            EndAction(true);
        }
    }
}
