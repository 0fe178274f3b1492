namespace NodeCanvas.Framework
{
    /// <summary>
    /// Gives an element its own logic update step.
    /// </summary>
    public interface IUpdatable
    {
        ///Execute a logic update.
        void Update();
    }
}
