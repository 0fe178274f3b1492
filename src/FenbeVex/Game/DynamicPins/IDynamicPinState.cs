/*
 * Declares a pin state that is entered with its owning controller and is later exited.
 */
namespace FenbeVex.Game.DynamicPins
{
    public interface IDynamicPinState
    {
        void Enter(IDynamicPinController controller);
        void Exit();
    }
}
