namespace FenbeVex.Patterns
{
    /// <summary>
    /// Marks a state of a controller's state machine.
    /// </summary>
    public interface IState
    {
    }
}
