/*
 * Declares an injectable gesture controller that pairs one pin view with its model. It exposes how
 * many states it has and advances with NextState.
 */
using Hollywood.Views.GestureViews;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.GestureSystem
{
    public interface IGestureController : Injectable, IController
    {
        IGesturePinView View { get; }
        IGesturePinModel Model { get; }

        int NumberOfStates { get; }

        void NextState();
    }
}
