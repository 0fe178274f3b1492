/*
 * Base for keyed config collections. A subclass supplies the raw array and the key for each entry,
 * and this class builds a dictionary from them on first use. Lookups, key and item lists and
 * enumeration are all served from that dictionary. The dictionary and both lists are cached once
 * built and never rebuilt, so later changes to the source array are not seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.IoC;

namespace FenbeVex.Game.Clothes
{
    public abstract class ConfigLibrary<T> : IConfigLibrary<T>, Injectable where T : class
    {
        public IEnumerable<string> Keys
        {
            get {
                return GetKeys();
            }
        }

        public T this[string key]
        {
            get { return GetConfig(key); }
        }

        public IEnumerable<T> Items
        {
            get { return GetItems(); }
        }

        /// <summary>
        /// Returns null for an unknown key rather than throwing; GetConfigs keeps such nulls at the
        /// position of their key.
        /// </summary>
        public T GetConfig(string key)
        {
            T config;
            configsMap.TryGetValue(key, out config);
            return config;
        }

        public IEnumerable<T> GetConfigs(IEnumerable<string> keys)
        {
            var configs = new List<T>();
            foreach (var key in keys)
            {
                configs.Add(this.GetConfig(key));
            }

            return configs;
        }

        private IList<string> GetKeys()
        {
            if (keysCached == null)
            {
                keysCached = new List<string>(configsMap.Keys);
            }

            return keysCached;
        }

        private IList<T> GetItems()
        {
            if (itemsCached == null)
            {
                itemsCached = new List<T>(configsMap.Values);
            }

            return itemsCached;
        }

        protected abstract T[] AllItems { get; }

        protected abstract string GetItemKey(T item);

        private IDictionary<string, T> configsMap
        {
            get {
                if (itemsMapCached == null)
                {
                    keysCached = null;
                    itemsMapCached = createConfigsMap();
                }

                return itemsMapCached;
            }
        }

        /// <summary>
        /// Throws on the first duplicate key, so a single repeated key stops the whole map from
        /// being built. A null key from GetItemKey makes the dictionary throw as well.
        /// </summary>
        private IDictionary<string, T> createConfigsMap()
        {
            var configsMap = new Dictionary<string, T>();
            foreach (var config in AllItems)
            {
                var key = GetItemKey(config);

                if (configsMap.ContainsKey(key))
                {
                    throw new Exception(
                        string.Format("Config library already contains item with a key {0}",
                            key)
                    );
                }

                configsMap.Add(key, config);
            }

            return configsMap;
        }

        private IDictionary<string, T> itemsMapCached;
        private IList<string> keysCached;

        private IList<T> itemsCached;

        /// <summary>
        /// Enumerates key and config pairs straight from the map, building it first if needed.
        /// </summary>
        public IEnumerator<KeyValuePair<string, T>> GetEnumerator()
        {
            return configsMap.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
