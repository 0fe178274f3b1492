/*
 * Declares an effect that animates a sprite from a start position to an end position.
 */
using UnityEngine;

namespace Hollywood.Views.VisualEffects
{
    public interface IFlyingEffect
    {
        void Animate(Vector3 startPosition, Vector3 endPosition, Sprite icon);
    }
}
