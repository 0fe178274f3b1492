using System.Collections.Generic;
using FenbeVex.Utilities.RandomGenerators;

namespace FenbeVex.Utilities.RandomGenerators
{
    public static class RandomGeneratorShuffleExtension
    {
        public static IList<T> Shuffle<T>(this IRandomGenerator random, IEnumerable<T> list)
        {
            // Works on a copy, so the input is left untouched.
            var orderedList = new List<T>(list);
            var n = orderedList.Count;

            while (n > 1)
            {
                --n;
                // Max is inclusive, so n itself can be picked and an element may stay in place.
                var randomIndex = random.NextInt(0, n);

                var value = orderedList[randomIndex];
                orderedList[randomIndex] = orderedList[n];
                orderedList[n] = value;
            }

            return orderedList;
        }
    }
}
