/*
 * True once temptation points reach the configured maximum. Equality counts, so 10 points against
 * a maximum of 10 passes.
 */
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceTemptationReachedToMaxCondition : RomanceCondition
    {
        protected override string info
        {
            get
            {
                return "Temptation reached to max";
            }
        }

        protected override bool OnCheck()
        {
            return this.model.TemptationPoints >= this.model.Config.maxTemptationPoints;
        }
    }
}
