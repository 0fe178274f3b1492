/*
 * Makes sure the errand model holds as many available errands as its capacity. When it is short,
 * new errands are requested through a command, and the task succeeds only if the count reaches
 * capacity afterwards.
 */
using NodeCanvas.Framework;
using FenbeVex.Controller;
using FenbeVex.IoC;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class PrepareAvailableErrandsAction : RomanceAction
    {
        [Inject]
        private ICommandExecutor commandExecutor;

        protected override void OnExecute()
        {
            var availableErrands = model.ErrandModel.GetAvailableErrands();

            if (availableErrands.Count < model.ErrandModel.capacity)
            {
                commandExecutor.Execute(new RoamanceCreateAvailableErrandsCommand());
            }

            // The count is queried again because the command may have changed the errand model.
            // For example, capacity 3 with 1 available runs the command; 3 available afterwards
            // ends with success, while 2 ends with failure.
            availableErrands = model.ErrandModel.GetAvailableErrands();

            if (availableErrands.Count < model.ErrandModel.capacity)
            {
                EndAction(false);
            }
            else
            {
                EndAction(true);
            }
        }
    }
}
