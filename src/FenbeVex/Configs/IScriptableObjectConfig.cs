/*
 * Wraps one ScriptableObject config of type TConfigType behind a read-only Value.
 */
using UnityEngine;

namespace FenbeVex.Configs
{
    public interface IScriptableObjectConfig<TConfigType> where TConfigType : ScriptableObject
    {
        TConfigType Value { get; }
    }
}
