using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;

namespace FenbeVex.Core.Utilities.Extensions.Collections
{
    public static class ListCollectionExtension
    {
        private static readonly Random Rng = new Random ();

        /// <summary>
        /// Using the Randomize method to shuffle an IEnumerable is very fast, but it isn't cryptogrphically correct.
        /// If you need better randomness (if this will be used for security purposes of any kind), use CryptoShuffle instead.
        /// </summary>
        public static void RandomShuffle<T>(this IList<T> list)
        {
            // Fisher-Yates: each pass swaps position n with a random index from 0 to n inclusive.
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = Rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public static void CryptoShuffle<T>(this IList<T> list)
        {
            var provider = new RNGCryptoServiceProvider();

            int n = list.Count;

            while (n > 1)
            {
                byte[] box = new byte[4];
                uint r;
                do { provider.GetBytes(box); r = BitConverter.ToUInt32(box, 0); }
                while (!(r < n * (UInt32.MaxValue / n)));
                int k = (int)(r % n);
                n--;
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
