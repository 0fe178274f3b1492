/*
 * Returns a new set holding source minus target and leaves both input sets unchanged.
 */
using System.Collections.Generic;

namespace FenbeVex.Utilities
{
    public static class HashSetExtesion
    {
        public static HashSet<T> Except<T>(this HashSet<T> source, HashSet<T> target)
        {
            var newHashset = new HashSet<T>(source);
            newHashset.ExceptWith(target);
            return newHashset;
        }
    }
}
