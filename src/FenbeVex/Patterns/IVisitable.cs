namespace FenbeVex.Patterns
{
    /// <summary>
    /// The visitable types that IVisitor has an overload for.
    /// </summary>
    public interface IVisitable1
    {
    }

    public interface IVisitable2
    {
    }
}
