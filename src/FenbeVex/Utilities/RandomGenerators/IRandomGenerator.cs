namespace FenbeVex.Utilities.RandomGenerators
{
    /// <summary>
    /// A source of random numbers; NextInt's max is inclusive.
    /// </summary>
    public interface IRandomGenerator
    {
        float NextFloat();
        float NextFloat(float min, float max);
        int NextInt();
        int NextInt(int min, int max);
    }
}
