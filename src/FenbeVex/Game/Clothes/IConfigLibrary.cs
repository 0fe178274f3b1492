/*
 * Declares a read-only keyed collection of reference-type configs. It enumerates as key-value
 * pairs and supports lookup by a single key or by many keys.
 */
using System.Collections;
using System.Collections.Generic;

namespace FenbeVex.Game.Clothes
{
    public interface IConfigLibrary<T> : IEnumerable, IEnumerable<KeyValuePair<string, T>> where T : class
    {
        IEnumerable<string> Keys { get; }
        IEnumerable<T> Items { get; }
        /// <summary>
        /// The indexer and GetConfig both look up by string key. Nothing here says what either
        /// returns for an unknown key.
        /// </summary>
        T this[string key] { get; }

        T GetConfig(string key);
        IEnumerable<T> GetConfigs(IEnumerable<string> keys);
    }
}
