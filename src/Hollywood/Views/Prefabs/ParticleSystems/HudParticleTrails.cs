/*
 * Lets a HUD particle trail show a resource icon; SetIcon does nothing when no Image is assigned.
 */
using Hollywood.Views.VisualEffects;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Prefabs.ParticleSystems
{
    public class HudParticleTrails : MonoBehaviour, IVisualEffectsCustomizableAnimation
    {
        [SerializeField]
        private Image resourceIcon;

        public void SetIcon(Sprite value)
        {
            if(resourceIcon == null)
            {
                return;
            }

            resourceIcon.sprite = value;
        }
    }
}
