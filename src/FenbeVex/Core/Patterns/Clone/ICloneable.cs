/*
 * Declares a typed Clone that returns T, unlike the object-returning System.ICloneable.
 */
namespace FenbeVex.Core.Patterns.Clone
{
    public interface ICloneable<T>
    {
        T Clone();
    }
}
