/*
 * Declares a string-keyed collection of Unity object configs with get and add.
 */
using UnityEngine;

namespace FenbeVex.Configs
{
    public interface IConfigCollection<T> where T : UnityEngine.Object
    {
        T GetConfig(string id);
        void AddConfig(string id, T config);
    }
}
