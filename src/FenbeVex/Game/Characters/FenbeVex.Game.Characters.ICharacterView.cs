/*
 * Exposes a character view's transform and alpha.
 */
using UnityEngine;

namespace FenbeVex.Game.Characters
{
    public interface ICharacterView
    {
        Transform MyTransform { get; }
        float Alpha { get; }
    }
}
