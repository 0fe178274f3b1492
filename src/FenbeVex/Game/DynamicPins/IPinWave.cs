/*
 * Declares one wave of pins, holding a list of reference-type pin models. Items are finished by
 * index, and OnWaveFinish signals that the wave is over.
 */
using System;
using System.Collections.Generic;

namespace FenbeVex.Game.DynamicPins
{
    public interface IPinWave<DataType> where DataType : class
    {
        event Action OnWaveFinish;
        IList<DataType> PinModels { get; }
        void FinishItem(int itemIndex);
    }
}
