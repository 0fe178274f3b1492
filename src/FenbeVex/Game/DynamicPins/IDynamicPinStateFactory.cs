/*
 * Declares a factory that creates dynamic pin states through a parameterless Create.
 */
namespace FenbeVex.Game.DynamicPins
{
    public interface IDynamicPinStateFactory
    {
        IDynamicPinState Create();
    }
}
