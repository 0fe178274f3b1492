/*
 * Declares a finite pin model with a title, a total, and an integer progress count. TryProgress
 * reports success, and events fire on progress and on finish.
 */
using System;

namespace FenbeVex.Game.DynamicPins.FinitePin
{
    public interface ISimpleFinitePinModel
    {
        event Action OnProgress;
        event Action OnFinish;

        string Title { get; }
        int Total { get; }
        int Progress { get; }

        bool TryProgress();
    }
}
