namespace FenbeVex.Patterns
{
    /// <summary>
    /// Marks a plain data holder.
    /// </summary>
    public interface IStruct
    {
    }
}
