/*
 * Declares a factory whose Create returns an untyped object.
 */
namespace FenbeVex.IoC
{
    public interface IClassFactory
    {
        object Create();
    }
}
