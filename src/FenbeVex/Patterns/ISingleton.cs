namespace FenbeVex.Patterns
{
    /// <summary>
    /// Marks a singleton.
    /// </summary>
    public interface ISingleton
    {
    }
}
