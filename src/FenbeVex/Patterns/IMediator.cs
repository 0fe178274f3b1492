namespace FenbeVex.Patterns
{
    /// <summary>
    /// Marks a mediator.
    /// </summary>
    public interface IMediator
    {
    }
}
