using System.Collections.Generic;

namespace FenbeVex.Core.StorageSystem
{

    /// <summary>
    /// In-memory store keyed by string; SetValue overwrites any value already held under the same
    /// key.
    /// </summary>
    public class KeyValueStorage : IKeyValueStorage
    {
        private readonly Dictionary<string, object> valuesMap = new Dictionary<string, object>();


        public bool ContainsKey(string key)
        {
            return valuesMap.ContainsKey(key);
        }

        public void Clear()
        {
            valuesMap.Clear();
        }

        public void SetValue<T>(string key, T value)
        {
            valuesMap[key] = value;
        }

        public T GetValue<T>(string key)
        {
            // A missing key leaves o null, which yields null for reference types but throws
            // NullReferenceException when unboxed to a value-type T; a stored value of another
            // type throws InvalidCastException.
            valuesMap.TryGetValue(key, out var o);
            return (T)o;
        }
    }
}
