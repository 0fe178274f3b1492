/*
 * Picks pin configs for a wave, one per requested interaction, from a bag filled with one
 * character's pins. A config matches when the influence the traits helper computes for it against
 * the character's traits has the requested interaction. If a trait id is given, that influence
 * must also be on that trait. When matching fails, the bag is refilled from the full pin list and
 * tried again. As a last step, an unfiltered pick is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Controller;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class RomancePinWavesGenerator : IRomancePinWavesGenerator
    {
        [Inject]
        IRomanceTraitsHelper traitsHelper;
        [Inject]
        IRomanceCharactersLibrary romanceCharacters;

        readonly string romanceCharacterId;
        readonly ItemsBag<RomancePinConfig> pinsBag = new ItemsBag<RomancePinConfig>();
        readonly IEnumerable<RomancePinConfig> pins;

        RomanceCharacter romanceCharacter;

        public RomancePinWavesGenerator(string romanceCharacterId, IEnumerable<RomancePinConfig> pins)
        {
            this.romanceCharacterId = romanceCharacterId;
            this.pins = pins;
            ResetPinsBag();
        }

        public IList<RomancePinConfig> GenerateWave(IList<TraitInteraction> pinInteractions, string traitId = null)
        {
            int length = pinInteractions.Count;
            RomancePinConfig[] configs = new RomancePinConfig[length];

            for (int i = 0; i < length; i++)
            {
                configs[i] = GetNextConfig(pinInteractions[i], traitId);
            }

            return configs;
        }

        /// <summary>
        /// The character config is looked up by id on first use and then cached.
        /// </summary>
        RomanceCharacter RomanceCharacter
            => romanceCharacter ?? (romanceCharacter = romanceCharacters[romanceCharacterId]);

        /// <summary>
        /// Tries in this order: the requested interaction, then an N interaction from what is left,
        /// then the requested interaction after refilling the bag, then any item with a null
        /// predicate.
        /// </summary>
        RomancePinConfig GetNextConfig(TraitInteraction interaction, string traitId)
        {
            var config = pinsBag.Get(Predicate(interaction, traitId));
            // try to get with N interaction first
            if (config == null)
            {
                config = pinsBag.Get(Predicate(TraitInteraction.N, traitId));
            }

            // if we can't find, reset bag and try again
            if (config == null)
            {
                ResetPinsBag();
                config = pinsBag.Get(Predicate(interaction, traitId));
            }

            if (config == null)
            {
                config = pinsBag.Get(null);
            }

            return config;
        }

        Func<RomancePinConfig, bool> Predicate(TraitInteraction interaction, string traitId)
        {
            return (pinConfig) =>
            {
                // Configs without traits match only N or Any requests.
                if (pinConfig.Traits == null || pinConfig.Traits.Count == 0)
                {
                    return (interaction == TraitInteraction.N || interaction == TraitInteraction.Any);
                }

                var influence = traitsHelper.GetTraitInfluence(pinConfig.Traits, RomanceCharacter.traits);

                // A non-empty traitId rejects configs whose winning trait differs. A null or empty
                // traitId applies no trait filter.
                if (!string.IsNullOrEmpty(traitId) && traitId != influence.TraitId)
                {
                    return false;
                }

                // Any accepts whatever interaction the influence has.
                return (interaction == influence.Interaction || interaction == TraitInteraction.Any);
            };
        }

        void ResetPinsBag()
        {
            pinsBag.Reset(pins);
        }
    }
}
