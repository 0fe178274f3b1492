/*
 * Declares a mediator showing a named pin group with seconds left.
 */
using System;

namespace FenbeVex.RomanceSystem
{
    public interface IDatePreparationPinsMediator
    {
        event Action OnFinish;
        void Show(string pinsGroup, int secondsLeft);
        void Hide();
    }
}
