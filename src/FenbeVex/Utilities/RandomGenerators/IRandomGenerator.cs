namespace FenbeVex.Utilities.RandomGenerators
{
    /// <summary>
    /// A source of random numbers; whether max is inclusive depends on the generator.
    /// </summary>
    public interface IRandomGenerator
    {
        float NextFloat();
        float NextFloat(float min, float max);
        int NextInt();
        int NextInt(int min, int max);
    }
}
