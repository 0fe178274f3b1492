/*
 * Draws numbers from a fresh System.Random seeded by modelSnapshot on every call, so equal
 * snapshot values give equal results.
 */
using System;
using FenbeVex.Utilities.RandomGenerators;

namespace FenbeVex.Utilities.RandomGenerators
{
    public class MZRandomGenerator : IRandomGenerator
    {
        private Func<int> modelSnapshot;

        public MZRandomGenerator()
        {
        }

        public MZRandomGenerator(Func<int> modelSnapshot)
        {
            this.modelSnapshot = modelSnapshot;
        }

        public float NextFloat()
        {
            // Only the first value of each newly seeded generator is used.
            return (float) new System.Random(modelSnapshot()).NextDouble();
        }

        public float NextFloat(float min, float max)
        {
            float range = max - min;
            // Scales a value in [0,1) onto [min,max); for min 2, max 4 and 0.5 it returns 3.
            float rand = (float) new System.Random(modelSnapshot()).NextDouble();
            return min + rand * range;
        }

        public int NextInt()
        {
            return new System.Random(modelSnapshot()).Next();
        }

        public int NextInt(int min, int max)
        {
            // max is inclusive here.
            return new System.Random(modelSnapshot()).Next(min, max + 1);
        }
    }
}
