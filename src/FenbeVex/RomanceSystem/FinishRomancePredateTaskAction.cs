/*
 * Marks a pre-date task as finished. The action reads the character and taskId from the
 * blackboard, executes a FinishRomancePredateTaskCommand and ends successfully whatever the
 * command returns. The command sets finished on the task's saved entry, creating the entry if it
 * is absent. When the task is the current date's optional task, the command also sets the date
 * points.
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
    [Category("FenbeVex/RomanceSystem/Pre-date")]
    public class FinishRomancePredateTaskAction : ActionTask
    {
        [Inject]
        private ICommandExecutor commandExecutor = default;

        protected override string info { get { return "Finish Current Task"; } }

        protected override void OnExecute()
        {
            var character = blackboard.GetValue<CharacterConfig>("character");
            var taskId = blackboard.GetValue<string>("taskId");
            this.commandExecutor.Execute(new FinishRomancePredateTaskCommand(character.id, taskId));
            EndAction(true);
        }
    }

    public class FinishRomancePredateTaskCommand : Command
    {
        [Inject]
        private IRomanceModel romanceModel;

        private string characterId;
        private string taskId;

        public FinishRomancePredateTaskCommand(string characterId, string taskId)
        {
            this.characterId = characterId;
            this.taskId = taskId;
        }

        /// <summary>
        /// Points are assigned, not added: with optionalTaskPoints at 10, the date points become 10
        /// whatever they were before. Every path returns the same CommandResult(true, true).
        /// </summary>
        public override CommandResult Execute()
        {
            var character = romanceModel.GetCharacterData(this.characterId);
            if (character.predateData.Tasks.TryGetValue(this.taskId, out var taskData))
                taskData.finished = true;
            else
                character.predateData.Tasks.Add(this.taskId, new RomanceTaskData { finished = true });

            var dateId = character.dateId;
            var date = romanceModel.GetDateConfig(dateId);
            if (this.taskId == date.optionalTask.id)
                character.dateData.points = romanceModel.Config.optionalTaskPoints;

            return new CommandResult(true, true);
        }
    }
}
