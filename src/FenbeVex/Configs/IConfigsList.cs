/*
 * Exposes an enumerable of configs of any reference type T.
 */
using System.Collections.Generic;

namespace FenbeVex.Configs
{
    public interface IConfigsList<T> where T : class
    {
        IEnumerable<T> Configs { get; }
    }
}
