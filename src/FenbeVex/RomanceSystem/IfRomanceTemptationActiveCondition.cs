/*
 * Passes the model's IsTemptationActive flag straight through as the result.
 */
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceTemptationActiveCondition : RomanceCondition
    {
        protected override string info
        {
            get
            {
                return "Temptation active";
            }
        }

        protected override bool OnCheck()
        {
            return this.model.IsTemptationActive;
        }
    }
}
