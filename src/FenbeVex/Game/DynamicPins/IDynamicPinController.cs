/*
 * Declares a pin controller that moves on to its next state through NextState.
 */
namespace FenbeVex.Game.DynamicPins
{
    public interface IDynamicPinController
    {
        void NextState();
    }
}
