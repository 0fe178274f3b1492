namespace FenbeVex.Patterns
{
    /// <summary>
    /// Marks a factory.
    /// </summary>
    public interface IFactory
    {
    }
}
