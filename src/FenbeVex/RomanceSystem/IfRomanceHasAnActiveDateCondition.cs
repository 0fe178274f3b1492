/*
 * True when the model reports an active date.
 */
namespace FenbeVex.RomanceSystem
{
    public class IfRomanceHasAnActiveDateCondition : RomanceCondition
    {
        protected override bool OnCheck()
        {
            return this.model.IsThereAnActiveDate;
        }
    }
}
