/*
 * Declares a boolean condition that is checked through IsTrue.
 */
namespace FenbeVex.Patterns
{
    public interface ICondition
    {
        bool IsTrue();
    }
}
