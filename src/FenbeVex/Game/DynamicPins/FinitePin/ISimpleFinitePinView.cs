/*
 * Declares a finite pin view that raises OnClick and plays animations by name. It takes a
 * write-only title, an integer amount, and progress as a float.
 */
using System;

namespace FenbeVex.Game.DynamicPins.FinitePin
{
    public interface ISimpleFinitePinView : IDynamicPinView
    {
        event Action OnClick;

        string Title { set; }
        int Amount { set; }
        float Progress { set; }
        void PlayAnimation(string value);
    }
}
