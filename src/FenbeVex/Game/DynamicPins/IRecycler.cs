/*
 * Declares a component that takes back date-preparation pin configs that were not used.
 */
using FenbeVex.RomanceSystem;
using System.Collections.Generic;

namespace FenbeVex.Game.DynamicPins
{
    public interface IRecycler
    {
        void Recycle(IEnumerable<DatePreparationPinConfig> unusedPins);
    }
}
