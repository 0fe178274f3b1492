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
            // Both min and max are reachable, each value at the same weight: for 0..2, 0, 1 and
            // 2 come a third of the time each.
            return min + UnityEngine.Random.Range(0, range + 1);
        }
    }
}
