/*
 * Returns fixed values instead of random ones: parameterless calls give the values passed to the
 * constructor and ranged calls give min.
 */
using FenbeVex.Utilities.RandomGenerators;

namespace FenbeVex.Utilities.RandomGenerators
{
    public class TestRandomGenerator : IRandomGenerator
    {
        private float floatDefaultValue;

        private int intDefaultValue;

        public TestRandomGenerator(float floatDefaultValue, int intDefaultValue)
        {
            this.floatDefaultValue = floatDefaultValue;
            this.intDefaultValue = intDefaultValue;
        }

        /// <summary>
        /// Built this way, both fixed values stay zero.
        /// </summary>
        public TestRandomGenerator(){}

        public float NextFloat()
        {
            return floatDefaultValue;
        }

        public float NextFloat(float min, float max)
        {
            return min;
        }

        public int NextInt()
        {
            return intDefaultValue;
        }

        /// <summary>
        /// Returning min keeps the result inside any requested range.
        /// </summary>
        public int NextInt(int min, int max)
        {
            return min;
        }
    }
}
