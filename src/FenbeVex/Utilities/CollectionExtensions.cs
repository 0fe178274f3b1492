/*
 * LINQ-like helpers over lists, sequences and dictionaries, written as plain loops. Most search
 * helpers return default(T) instead of throwing when nothing matches, so a miss can't be told
 * apart from a stored null or zero. The generic FindAll and Select are lazy iterators that run
 * only when enumerated. The other helpers build new lists or arrays at once, or change the list
 * they are given. The two random helpers share one System.Random and lock it around each draw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = System.Random;


namespace FenbeVex.Utilities
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Shared by Random and RandomElementByWeight. Each draw locks it, because System.Random is
        /// not thread-safe.
        /// </summary>
        private static readonly Random SharedRandom = new Random();

        /// <summary>
        /// Returns the first item for which cb is true, or default(T) when none is. An exception
        /// from enumerating or from cb is rethrown as a plain Exception. Its message is the
        /// original message, a space, then errorMessage.
        /// </summary>
        public static T Find<T>(this IEnumerable<T> list, Func<T, bool> cb, string errorMessage = null)
        {
            try
            {
                foreach (var item in list)
                {
                    if (cb(item))
                    {
                        return item;
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.Message + " " + (errorMessage ?? string.Empty));
            }

            return default(T);
        }

        public static int FindIndex<T>(this IList<T> list, Func<T, bool> cb)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (cb(list[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// A null or empty list gives default(T) instead of throwing.
        /// </summary>
        public static T First<T>(this IList<T> list)
        {
            return list != null && list.Count > 0
                ? list[0]
                : default(T);
        }

        /// <summary>
        /// Pulls only one item from the enumerator and returns it. An empty sequence gives
        /// default(T).
        /// </summary>
        public static T First<T>(this IEnumerable<T> list)
        {
            foreach (var item in list)
            {
                return item;
            }

            return default(T);
        }

        /// <summary>
        /// A null sequence counts as 0. An IList&lt;T&gt; reports its Count directly; any other
        /// sequence is enumerated once in full.
        /// </summary>
        public static int Count<T>(this IEnumerable<T> list)
        {
            if (list == null)
            {
                return 0;
            }

            var asIList = list as IList<T>;
            if (asIList != null)
            {
                return asIList.Count;
            }

            var count = 0;
            foreach (var item in list)
            {
                count++;
            }

            return count;
        }

        public static int Count<T>(this IEnumerable<T> list, Func<T, bool> func)
        {
            var count = 0;
            foreach (var item in list)
            {
                if (func(item))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Reads the first element and removes it by value. Remove drops the first equal
        /// occurrence, which with an ordinary Equals is the element at index 0. A null first
        /// element is left in place, and an empty list returns default(T).
        /// </summary>
        public static T RemoveFirst<T>(this IList<T> list)
        {
            var item = First(list);
            if (item != null)
            {
                list.Remove(item);
            }

            return item;
        }

        public static T Last<T>(this IList<T> list)
        {
            return list.Count > 0
                ? list[list.Count - 1]
                : default(T);
        }

        /// <summary>
        /// Finds item with IndexOf, so with duplicates the first occurrence counts. Returns
        /// default(T) when item is absent or already last.
        /// </summary>
        public static T Next<T>(this IList<T> list, T item)
        {
            var index = list.IndexOf(item);
            if (index >= 0)
            {
                index++;
                if (index < list.Count)
                {
                    return list[index];
                }
            }

            return default(T);
        }

        /// <summary>
        /// Mirror of Next: returns default(T) when item is absent or at index 0.
        /// </summary>
        public static T Before<T>(this IList<T> list, T item)
        {
            var index = list.IndexOf(item);
            if (index > 0)
            {
                index--;
                if (index < list.Count && index >= 0)
                {
                    return list[index];
                }
            }

            return default(T);
        }

        /// <summary>
        /// A null sequence does nothing here, while ForEachWhere enumerates without a null check.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> list, Action<T> callback)
        {
            if (list != null)
            {
                foreach (var item in list)
                {
                    callback(item);
                }
            }
        }

        public static void ForEachWhere<T>(this IEnumerable<T> list, Func<T, bool> checkFunc, Action<T> callback)
        {
            foreach (var item in list)
            {
                if (checkFunc(item))
                {
                    callback(item);
                }
            }
        }

        /// <summary>
        /// Strict &gt; keeps the earliest of tied items. The start value float.MinValue is the most
        /// negative finite float. So an empty sequence, or one whose keys are all NaN, yields
        /// default(T).
        /// </summary>
        public static T Max<T>(this IEnumerable<T> list, Func<T, float> callback)
        {
            T target = default(T);
            float maxValue = float.MinValue;
            foreach (var item in list)
            {
                var checkValue = callback(item);
                if (checkValue > maxValue)
                {
                    maxValue = checkValue;
                    target = item;
                }
            }

            return target;
        }

        /// <summary>
        /// Same scan with int keys. A key of exactly int.MinValue is never picked, so if every key
        /// equals it the result is default(T).
        /// </summary>
        public static T Max<T>(this IEnumerable<T> list, Func<T, int> callback)
        {
            T target = default(T);
            int maxValue = int.MinValue;
            foreach (var item in list)
            {
                var checkValue = callback(item);
                if (checkValue > maxValue)
                {
                    maxValue = checkValue;
                    target = item;
                }
            }

            return target;
        }

        /// <summary>
        /// The smallest key wins, and the earliest item wins a tie. A key of int.MaxValue is never
        /// picked, and an empty sequence yields default(T).
        /// </summary>
        public static T Min<T>(this IEnumerable<T> list, Func<T, int> callback)
        {
            T target = default(T);
            int minValue = int.MaxValue;
            foreach (var item in list)
            {
                var checkValue = callback(item);
                if (checkValue < minValue)
                {
                    minValue = checkValue;
                    target = item;
                }
            }

            return target;
        }


        /// <summary>
        /// This is an iterator, so nothing runs, not even the null check, until the result is first
        /// enumerated. A null list therefore throws at that point, not at the call.
        /// </summary>
        public static IEnumerable<T> FindAll<T>(this IEnumerable<T> list, Func<T, bool> searcFunc, string errorMessage = null)
        {
            if (list != null)
            {
                foreach (var item in list)
                {
                    if (searcFunc(item))
                    {
                        yield return item;
                    }
                }
            }
            else
            {
                throw new Exception("Collection passed to FinAll method is null");
            }
        }

        public static IList<T> FindAll<T>(this IList<T> list, Func<T, bool> searcFunc)
        {
            List<T> result = new List<T>();
            foreach (var item in list)
            {
                if (searcFunc(item))
                {
                    result.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// An item that passes searcFunc but is not a T is added as null by the as cast.
        /// </summary>
        public static List<T> FindAll<T>(this IEnumerable list, Func<object, bool> searcFunc)
            where T : class
        {
            List<T> toReturn = new List<T>();
            foreach (var item in list)
            {
                if (searcFunc(item))
                {
                    toReturn.Add(item as T);
                }
            }

            return toReturn;
        }

        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Both Concat overloads copy into a new List&lt;T&gt; and leave their inputs unchanged.
        /// </summary>
        public static List<T> Concat<T>(this IEnumerable<T> list, IEnumerable<T> list2)
        {
            var result = new List<T>(list);
            foreach (var item2 in list2)
            {
                result.Add(item2);
            }

            return result;
        }

        public static List<T> Concat<T>(this IEnumerable<T> list, T item)
        {
            var result = new List<T>(list);
            result.Add(item);
            return result;
        }

        public static bool Contains<T>(this IEnumerable<T> list, T t)
        {
            foreach (var item in list)
            {
                if (item.Equals(t))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool Contains<T>(this IEnumerable<T> list, Func<T, bool> checkFunc)
        {
            foreach (var item in list)
            {
                if (checkFunc(item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A List&lt;T&gt; is sorted in place. Any other IList&lt;T&gt; is copied, sorted, and
        /// written back index by index. List&lt;T&gt;.Sort is not stable, so equal items may change
        /// order.
        /// </summary>
        public static void Sort<T>(this IList<T> list, Comparison<T> comparer)
        {
            if (list is List<T>)
            {
                ((List<T>) list).Sort(comparer);
            }
            else
            {
                var tmp = new List<T>(list);
                tmp.Sort(comparer);
                for (int i = 0; i < list.Count; i++)
                {
                    list[i] = tmp[i];
                }
            }
        }

        /// <summary>
        /// Orders by the int key from mapFunc through the Sort extension above. Keys 3 and 5 give 3
        /// - 5 = -2, which puts a first. reverse swaps the operands to sort in descending order.
        /// </summary>
        public static void CustomOrderBy<T>(this IList<T> list, Func<T, int> mapFunc, bool reverse = false)
        {
            Comparison<T> comparer;
            if (!reverse)
            comparer = (T a, T b) => mapFunc(a) - mapFunc(b);
            else
                comparer = (T a, T b) => mapFunc(b) - mapFunc(a);

            list.Sort(comparer);
        }

        public static V GetOrElse<K, V>(this IDictionary<K, V> dict, K key, V defaultValue)
        {
            V val;
            if (dict.TryGetValue(key, out val))
            {
                return val;
            }

            return defaultValue;
        }

        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> list)
        {
            return new HashSet<T>(list);
        }

        /// <summary>
        /// Unlike LINQ, a null source yields null instead of throwing.
        /// </summary>
        public static List<T> ToList<T>(this IEnumerable<T> list)
        {
            return list != null ? new List<T>(list) : null;
        }

        /// <summary>
        /// Parses a member name without regard to case. Enum.Parse throws for a name it does not
        /// know.
        /// </summary>
        public static T ToEnum<T>(this string value)
        {
            return (T) Enum.Parse(typeof(T), value, true);
        }

        public static T[] ToArray<T>(this IEnumerable<T> list)
        {
            var asList = new List<T>(list);
            return asList.ToArray();
        }

        /// <summary>
        /// Copies the first count elements into a new array. count must not exceed list.Count, or
        /// the indexing throws.
        /// </summary>
        public static IList<T> Take<T>(this IList<T> list, int count)
        {
            T[] result = new T[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = list[i];
            }

            return result;
        }

        public static IList<T> Limit<T>(this IList<T> list, int count)
        {
            // Clamps count to the list length first, so Limit(10) on 3 items returns those 3.
            count = Math.Min(list.Count, count);
            return list.Take(count);
        }

        /// <summary>
        /// Removes and returns the last element. An empty list throws on the index.
        /// </summary>
        public static T Pop<T>(this IList<T> list)
        {
            T result = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return result;
        }

        /// <summary>
        /// Removes and returns the first element; RemoveAt(0) moves every later element down one
        /// place.
        /// </summary>
        public static T Shift<T>(this IList<T> list)
        {
            T result = list[0];
            list.RemoveAt(0);
            return result;
        }

        /// <summary>
        /// Next(0, Count) returns an index from 0 to Count - 1. An empty list gives 0, and list[0]
        /// then fails.
        /// </summary>
        public static T Random<T>(this IList<T> list)
        {
            Random rnd = SharedRandom;

            int randomNumber;
            lock (rnd)
            {
                randomNumber = rnd.Next(0, list.Count);
            }
            return list[randomNumber];
        }

        /// <summary>
        /// Picks an item with a chance proportional to its weight. The sequence is enumerated twice
        /// and weightSelector is called twice per item, so both must give the same results each
        /// time. Example: weights 1 and 3 give a total of 4, and a draw of 0.5 targets 2.0. The
        /// running sum 1 is below it and 4 reaches it, so the second item is returned. A total
        /// weight of zero returns the first item; an empty sequence returns default(T).
        /// </summary>
        public static T RandomElementByWeight<T>(this IEnumerable<T> sequence, Func<T, float> weightSelector)
        {
            float totalWeight = sequence.Sum(weightSelector);
            // The weight we are after...
            double randomDouble;
            lock (SharedRandom)
            {
                randomDouble = SharedRandom.NextDouble();
            }
            double itemWeightIndex = randomDouble * totalWeight;
            float currentWeightIndex = 0;

            foreach (var weightedItem in sequence.Select(weightedItem => new
                {Value = weightedItem, Weight = weightSelector(weightedItem)}))
            {
                currentWeightIndex += weightedItem.Weight;
                // If we've hit or passed the weight we are after for this item then it's the one we want....
                if (currentWeightIndex >= itemWeightIndex)
                    return weightedItem.Value;
            }

            return default(T);
        }

        /// <summary>
        /// Returns the non-null items as a new array, in their original order.
        /// </summary>
        public static T[] Trim<T>(this IEnumerable<T> list) where T : class
        {
            var result = new List<T>();
            foreach (var item in list)
            {
                if (item != null)
                {
                    result.Add(item);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Maps an untyped sequence to an array right away. The generic Select below is lazy
        /// instead.
        /// </summary>
        public static OUT[] Select<OUT>(this IEnumerable list, Func<object, OUT> func)
        {
            List<OUT> result = new List<OUT>();
            foreach (var item in list)
            {
                result.Add(func(item));
            }

            return result.ToArray();
        }

        public static IEnumerable<OUT> Select<OUT, IN>(this IEnumerable<IN> list, Func<IN, OUT> func)
        {
            foreach (var item in list)
            {
                yield return func(item);
            }
        }

        /// <summary>
        /// Keeps the items that are an OUT, using the untyped FindAll, and returns them as an
        /// array.
        /// </summary>
        public static OUT[] OfType<OUT>(this IEnumerable list) where OUT : class
        {
            var items = list.FindAll<OUT>(x => x is OUT);
            return items.ToArray();
        }

        public static bool IsNullOrEmpty<T>(this IList<T> list)
        {
            return (list == null || list.Count == 0);
        }

        /// <summary>
        /// A later item overwrites an earlier one with the same key instead of throwing, so each
        /// key keeps the last item mapped to it.
        /// </summary>
        public static IDictionary<K, V> ToDictionary<K, V>(this IEnumerable<V> list, Func<V, K> mapFunc)
        {
            Dictionary<K, V> result = new Dictionary<K, V>();
            foreach (var item in list)
            {
                result[mapFunc(item)] = item;
            }

            return result;
        }
    }
}
