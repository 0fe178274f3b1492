using FenbeVex.Utilities.RandomGenerators;
using UnityEngine;

namespace FenbeVex.Utilities.RandomGenerators
{
    public class MZUnityRandomGenerator : IRandomGenerator, IRandom
    {
        public float NextFloat()
        {
            return UnityEngine.Random.value;
        }

        public float NextFloat(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        public int NextInt()
        {
            return (int) (UnityEngine.Random.value*int.MaxValue);
        }

        public int NextInt(int min, int max)
        {
            var range = max - min;
            // Rounding makes both min and max reachable, each at half weight. For 0..2, values
            // below 0.25 give 0, those above 0.75 give 2, and the rest give 1.
            return min + (int) Mathf.Round(UnityEngine.Random.value*range);
        }
    }
}
