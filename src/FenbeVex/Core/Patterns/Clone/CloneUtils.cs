using System.Collections.Generic;

namespace FenbeVex.Core.Patterns.Clone
{
    /// <summary>
    /// Copies collections for model clones: items that are ICloneable&lt;T&gt; are cloned, other
    /// items (strings, numbers, shared references) are copied as they are. A null collection
    /// gives null.
    /// </summary>
    public static class CloneUtils
    {
        public static List<T> CloneList<T>(this List<T> list)
        {
            return list == null ? null : list.ConvertAll(CloneItem);
        }

        public static List<T> CloneSimpleList<T>(this List<T> list)
        {
            return list == null ? null : new List<T>(list);
        }

        public static T[] CloneArray<T>(this T[] array)
        {
            return array == null ? null : System.Array.ConvertAll(array, CloneItem);
        }

        public static Dictionary<K, V> CloneDictionary<K, V>(this Dictionary<K, V> dictionary)
        {
            if (dictionary == null)
            {
                return null;
            }
            Dictionary<K, V> result = new Dictionary<K, V>(dictionary.Count, dictionary.Comparer);
            foreach (KeyValuePair<K, V> pair in dictionary)
            {
                result.Add(pair.Key, CloneItem(pair.Value));
            }
            return result;
        }

        private static T CloneItem<T>(T item)
        {
            ICloneable<T> cloneable = item as ICloneable<T>;
            return cloneable != null ? cloneable.Clone() : item;
        }
    }
}
