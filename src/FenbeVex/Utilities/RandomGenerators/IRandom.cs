namespace FenbeVex.Utilities.RandomGenerators
{
    /// <summary>
    /// The engine-backed random generator as the game registers it.
    /// </summary>
    public interface IRandom : IRandomGenerator
    {
    }
}
