/*
 * Declares a pin controller whose only member is a read-write IsOpen flag.
 */
namespace FenbeVex.Game.DynamicPins.FinitePin
{
    public interface IPinController
    {
        bool IsOpen { get; set; }
    }
}
