/*
 * Condition that passes once the mandatory pre-date task is finished. The model is read from the
 * blackboard key predateModel on the first check and then cached, so replacing that blackboard
 * value later does not affect this task.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    [Category("FenbeVex/RomanceSystem/Pre-date")]
    public class IfMandatoryRomancePredateTaskFinished : ConditionTask
    {
        private IPredateCharacterModel predateModel;

        private IPredateCharacterModel PredateModel
        {
            get
            {
                if (this.predateModel == null)
                    this.predateModel = blackboard.GetValue<IPredateCharacterModel>("predateModel");

                return this.predateModel;
            }
        }

        protected override bool OnCheck()
        {
            return this.PredateModel.MandatoryTask.Data.finished;
        }
    }
}
