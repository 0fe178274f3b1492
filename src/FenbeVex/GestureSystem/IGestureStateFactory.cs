/*
 * Declares a factory that creates gesture states through a parameterless Create.
 */
using FenbeVex.Patterns;

namespace FenbeVex.GestureSystem
{
    public interface IGestureStateFactory : IFactory
    {
        IGestureState Create();
    }
}
