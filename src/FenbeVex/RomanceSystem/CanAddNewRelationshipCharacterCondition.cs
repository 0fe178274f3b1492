/*
 * Builds a new RomanceSlotUpgradeHelper on every check, calls Inject on it, and then returns its
 * CanAddNewRomanceCharacter flag as the condition result.
 */
using FenbeVex.IoC;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class CanAddNewRelationshipCharacterCondition : RomanceCondition
    {
        public CanAddNewRelationshipCharacterCondition() : base()
        {
        }

        protected override bool OnCheck()
        {
            RomanceSlotUpgradeHelper convertHelper = new RomanceSlotUpgradeHelper();
            convertHelper.Inject();
            return convertHelper.CanAddNewRomanceCharacter;
        }
    }
}
