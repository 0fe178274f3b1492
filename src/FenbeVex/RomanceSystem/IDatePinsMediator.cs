/*
 * Declares a mediator that shows date pin waves for a character, signals when it finishes and can
 * be destroyed.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;

namespace FenbeVex.RomanceSystem
{
    public interface IDatePinsMediator
    {
        event Action OnFinish;

        void Show(IList<DatePinWave> waves, CharacterConfig dateCharacter);
        void Destroy();
    }
}
