/*
 * Extends the dynamic pin controller with an OnComplete event for pins that can finish.
 */
using System;

namespace FenbeVex.Game.DynamicPins.FinitePin
{
    public interface IFinitePinController : IDynamicPinController
    {
        event Action OnComplete;
    }
}
