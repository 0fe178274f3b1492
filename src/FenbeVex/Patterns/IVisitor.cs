/*
 * Declares a visitor with one Visit overload for each of the two visitable types.
 */
namespace FenbeVex.Patterns
{
    public interface IVisitor
    {
        void Visit(IVisitable1 visitable);
        void Visit(IVisitable2 visitable);
    }
}
