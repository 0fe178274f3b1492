namespace FenbeVex.IoC
{
    /// <summary>
    /// An object that reaches the global container through InjectableExtensions.
    /// </summary>
    public interface Injectable
    {
    }
}
