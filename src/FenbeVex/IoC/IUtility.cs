namespace FenbeVex.IoC
{
    /// <summary>
    /// Marks a utility service.
    /// </summary>
    public interface IUtility
    {
    }
}
