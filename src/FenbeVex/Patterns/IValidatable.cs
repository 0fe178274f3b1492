/*
 * Declares a single Validate call with no return value.
 */
namespace FenbeVex.Patterns
{
    public interface IValidatable
    {
        void Validate();
    }
}
