/*
 * True when the model holds a temptation character id. Only null counts as having none, so an
 * empty string still passes.
 */
using ParadoxNotion.Design;

namespace FenbeVex.RomanceSystem
{
    public class IfRomanceTemptationCharacterCondition : RomanceCondition
    {
        protected override string info
        {
            get
            {
                return "Temptation character";
            }
        }

        protected override bool OnCheck()
        {
            return this.model.TemptationCharacterId != null;
        }
    }
}
