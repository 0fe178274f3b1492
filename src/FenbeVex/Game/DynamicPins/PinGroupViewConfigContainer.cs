/*
 * Supplies the asset path that the ScriptableObjectConfig base uses for PinGroupViewConfig, which
 * PinGroupView reads through its injected config.
 */
using FenbeVex.Configs;
using UnityEngine;

namespace FenbeVex.Game.DynamicPins
{
    public class PinGroupViewConfigContainer : ScriptableObjectConfig<PinGroupViewConfig>
    {
        protected override string ConfigPath
        {
            get
            {
                return $"Data/Pins/PinGroupView";
            }
        }
    }
}
