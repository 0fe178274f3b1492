/*
 * Supplies the sequence of date pin waves for one character. Init reads the saved date data and
 * character config. It builds a wave generator over shuffled pin configs allowed in the current
 * location. It also queues forced-wave rules for interactions the player has never tracked.
 * GetNext returns either a forced wave generated by interaction and optional trait, or the saved
 * wave at the current index. Either way the result is wrapped in an injected RomancePinWave with
 * its completion count. Progress is the saved finished-pin count, counted as two pins per wave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Configs;
using FenbeVex.Core;
using FenbeVex.Core.UI;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.DynamicPins;
using FenbeVex.Game.DynamicPins.FinitePin;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.Utilities.RandomGenerators;
using Hollywood.Models;
using FenbeVex.LocationSystem;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace FenbeVex.RomanceSystem
{
    public class RomancePinWavesModel : IPinWavesModel<ISimpleFinitePinModel>
    {
        /// <summary>
        /// Each saved wave counts as two finished pins. This drives TotalPins, CurrentWaveIndex and
        /// the completion count of a normal wave.
        /// </summary>
        private const int PinsPerWaveToFinish = 2;

        [Inject]
        IRomancePinConfigsCollection configsCollection;
        [Inject]
        IRomanceCharactersLibrary romanceCharacters;
        [Inject]
        IRomanceTraitsHelper traitsHelper;
        [Inject]
        IRomancePinsTracking pinsTracking;
        [Inject]
        IScriptableObjectConfig<FtueDatePinsForceWaveRulesConfig> forceWaveRulesConfig;
        [Inject]
        IRomancePinWavesGeneratorFactory wavesGeneratorFactory;
        [Inject]
        LocationModel locationModel;
        [Inject]
        GlobalModel globalModel;
        [Inject]
        IContainer container;
        [Inject]
        IRandom random;

        private IRomancePinWavesGenerator wavesGenerator;
        private readonly ItemsBag<ForceWaveRule> forceWaveRules = new ItemsBag<ForceWaveRule>();
        private IList<RomanceDatePinsWave> waves;
        private string characterId;
        private RomanceCharacterData characterData;
        private RomanceCharacter romanceCharacter;

        public int WavesLeft { get; private set; }
        public int FinishedPins => characterData.dateData.pinsFinished;
        public int TotalPins { get; private set; }

        public void Init(string characterId)
        {
            this.characterId = characterId;
            RomanceModel model = globalModel.romanceModel;
            characterData = model.GetCharacterData(characterId);
            romanceCharacter = romanceCharacters.GetConfig(characterId);

            if (romanceCharacter == null)
            {
                throw new Exception("Can't find romance character with id: " + characterId);
            }

            waves = characterData.dateData.waves;
            int wavesLength = waves.Count;
            // For example, 5 saved waves give TotalPins 10.
            TotalPins = wavesLength * PinsPerWaveToFinish;

            // The location filter and the shuffle are applied once here. A location change after
            // Init is not reflected until Init runs again.
            wavesGenerator = wavesGeneratorFactory.Create(characterId, random.Shuffle(configsCollection.Configs.Where(MeetRequirements)));

            InitForceWaveRules();
        }

        public IPinWave<ISimpleFinitePinModel> GetNext()
        {
            // exclude cases of incorrect save and get wave when date is finished
            if (FinishedPins == TotalPins || CurrentWaveIndex >= waves.Count)
            {
                return null;
            }

            var nextWave = GenerateNextWave();
            var configs = nextWave.PinConfigs;
            int configsCount = configs.Count;
            var wrappers = new RomancePinWrapper[configsCount];

            for (int i = 0; i < configsCount; i++)
            {
                wrappers[i] = new RomancePinWrapper()
                {
                    Config = configs[i],
                    Data = new RomancePinData()
                };
            }

            // Caps the wave's requirement at what remains. For example, with TotalPins 10 and 9
            // finished, a saved wave needing 2 asks for 1.
            int pinsToFinish = Math.Min(RestPinsCount, nextWave.PinsToComplete);

            var wave = new RomancePinWave();
            container.Inject(wave);
            wave.Init(wrappers, characterId, pinsToFinish);
            return wave;
        }

        int RestPinsCount => TotalPins - characterData.dateData.pinsFinished;

        /// <summary>
        /// For example, 5 finished pins give 2.5, which floors to 2, so the third saved wave is
        /// used.
        /// </summary>
        public int CurrentWaveIndex => Mathf.FloorToInt(FinishedPins / (float)PinsPerWaveToFinish);

        private void InitForceWaveRules()
        {
            // Keeps only rules whose interaction had a zero count at Init, ordered by ascending
            // TotalPinsClicked threshold.
            var rules = forceWaveRulesConfig.Value.Rules
                .Where(x => pinsTracking.GetInteractionCount(x.Interaction) == 0)
                .OrderBy(x => x.TotalPinsClicked);

            forceWaveRules.Reset(rules);
        }

        struct WaveParameters {

            public WaveParameters(IList<RomancePinConfig> pinConfigs, int pinsToComplete)
                : this()
            {
                PinConfigs = pinConfigs;
                PinsToComplete = pinsToComplete;
            }

            public IList<RomancePinConfig> PinConfigs { get; private set; }
            public int PinsToComplete { get; private set; }
        }

        private WaveParameters GenerateNextWave()
        {
            ForceWaveRule rule = GetForceRule();

            if (rule != null)
            {
                string trait = rule.trait == null ? null : rule.trait.name;

                // If the rule has no fixed trait but does set a visibility, the first character
                // trait with saved points whose revealed state matches is used. The result can
                // still be null.
                if (trait == null && rule.traitVisibility != ForceWaveRuleTraitVisibility.Undefined)
                {
                    trait = GetTrait(rule.traitVisibility == ForceWaveRuleTraitVisibility.Revealed);
                }

                Debug.Log("**** # **** ForceRule : " + rule.TotalPinsClicked + " " + rule.minimumThermometerValue);
                // A forced wave is always four pins of the same interaction and needs only one
                // finished pin.
                var interactions = new TraitInteraction[] {rule.Interaction, rule.Interaction, rule.Interaction, rule.Interaction};
                return new WaveParameters(wavesGenerator.GenerateWave(interactions, trait), 1);
            }

            // Otherwise the saved wave at the current index is used, and it needs two finished
            // pins.
            var waveData = waves[CurrentWaveIndex];
            return new WaveParameters(waveData.pins, PinsPerWaveToFinish);
        }

        private string GetTrait(bool revealed)
        {
            RomanceConfig config = globalModel.romanceModel.Config;
            int maxPoints = config.maxTraitPoints;
            var traitsConfigs = this.romanceCharacter.traits;

            for (int i = 0, length = traitsConfigs.Length; i < length; i++)
            {
                var traitsConfig = traitsConfigs[i];
                int points;
                if (!characterData.traits.TryGetValue(traitsConfig.name, out points))
                {
                    continue;
                }

                // A trait counts as revealed only when its points equal maxTraitPoints exactly.
                // Traits with no saved entry are skipped.
                bool isRevealed = (points == maxPoints);

                if (revealed == isRevealed)
                {
                    return traitsConfig.name;
                }
            }

            return null;
        }

        private ForceWaveRule GetForceRule()
        {
            var total = pinsTracking.TotalPins;
            var thermometer = globalModel.romanceModel.GetDateProgress(characterData.dateData.points);
            var model = globalModel.romanceModel;
            // A rule is eligible when tracked pins have reached its threshold and its interaction
            // is still unseen. This is checked again because counts change after Init. Date
            // progress must also be at least the rule's minimum, and the rule's trait, if any,
            // must not be revealed for any character.
            return forceWaveRules.Get((x) => x.TotalPinsClicked <= total
                && pinsTracking.GetInteractionCount(x.Interaction) == 0
                && thermometer >= x.minimumThermometerValue
                && (x.trait == null || !model.IsTraitRevealedForAnyCharacter(x.trait.name)));
        }

        bool MeetRequirements(RomancePinConfig config)
        {
            // A config with no exclusion list is allowed in every location.
            if (config.DontShowIn == null)
            {
                return true;
            }

            var currentLocation = locationModel.CurrentLocationId;
            return !config.DontShowIn.Contains(currentLocation);
        }
    }
}
