/*
 * Registers the two tutorial date configs as singletons. Each is loaded from a ScriptableObject
 * through a container class that names a fixed resources path. The file also defines the
 * force-wave rule data held by one of them.
 */
using FenbeVex.Configs;
using FenbeVex.GameLifecycle;
using FenbeVex.IoC;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class FtueDateConfigs : IServiceRegistration
    {
        public void RegisterServices(IContainer container)
        {
            // Binds each config interface to the container class whose ConfigPath selects the
            // asset to load.
            container.RegisterSingelton<IScriptableObjectConfig<FtueDateTraitMessagesConfig>, FtueDatePinsMessagesConfigContainer>();
            container.RegisterSingelton<IScriptableObjectConfig<FtueDatePinsForceWaveRulesConfig>, FtueDatePinsForceWaveRulesConfigContainer>();
        }
    }

    public class FtueDatePinsForceWaveRulesConfigContainer : ScriptableObjectConfig<FtueDatePinsForceWaveRulesConfig>
    {
        protected override string ConfigPath => "Data/RomanceConfigs/Tutorial/Date/ForceWaveRules";
    }

    public class FtueDatePinsMessagesConfigContainer : ScriptableObjectConfig<FtueDateTraitMessagesConfig>
    {
        protected override string ConfigPath => "Data/RomanceConfigs/Tutorial/Date/TraitMessages";
    }
    
    /// <summary>
    /// Serializable so arrays of rules can be edited on the ScriptableObject.
    /// </summary>
    [System.Serializable]
    public class ForceWaveRule
    {
        public int TotalPinsClicked;
        public TraitInteraction Interaction;
        public ForceWaveRuleTraitVisibility traitVisibility;

        /// <summary>
        /// The inspector limits this to the range 0 to 1, and it defaults to 0.
        /// </summary>
        [Range(0.0f, 1)] public float minimumThermometerValue = 0;
        
        /// <summary>
        /// The header marks the following field in the inspector as optional, so it may be left
        /// unset.
        /// </summary>
        [Header("Optionals")]
        public RomanceTraitConfig trait;
    }

    
    public class FtueDatePinsForceWaveRulesConfig : ScriptableObject
    {
        public ForceWaveRule[] Rules;
    }
}
