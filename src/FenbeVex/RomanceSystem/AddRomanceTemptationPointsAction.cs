/*
 * Node task that adds the node's temptation point value to the romance model's running total, then
 * ends with success.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class AddRomanceTemptationPointsAction : RomanceAction
    {
        [BlackboardOnly]
        public BBParameter<int> temptationPoints;

        protected override string info
        {
            get { return "Add " + temptationPoints; }
        }

        protected override void OnExecute()
        {
            // Adds rather than sets. A value of 3 on a total of 10 gives 13, and a negative value
            // lowers the total.
            model.TemptationPoints += temptationPoints.value;
            EndAction(true);
        }
    }
}
