/*
 * Factory that creates a farm pin state with no arguments.
 */
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public interface IFarmPinStateFactory : IFactory
    {
        IFarmPinState Create();
    }
}
