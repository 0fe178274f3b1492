/*
 * Declares an animation whose icon sprite can be set.
 */
using UnityEngine;

namespace Hollywood.Views.VisualEffects
{
    public interface IVisualEffectsCustomizableAnimation
    {
        void SetIcon(Sprite value);
    }
}
