/*
 * Decides which trait a pin affects and how strongly. Null pin traits, or no matching trait, give
 * a generic N influence worth 25 points. A "generic" key in the pin wins over character traits.
 * Otherwise the first character trait, in the character's order, that the pin lists is used.
 * Points come from the romance config's per-interaction table, keyed by the interaction's name.
 */
using FenbeVex.Utilities;
using System.Collections.Generic;
using FenbeVex.IoC;

namespace FenbeVex.RomanceSystem
{
    public class RomanceTraitsHelper : IRomanceTraitsHelper {
        const string GenericTrait = "generic";

        [Inject]
        private IRomanceModel model;

        public TraitInfluence GetTraitInfluence(Dictionary<string, string> pinTraits, IList<RomanceTraitConfig> characterTraits)
        {
            if (pinTraits == null) {
                return new TraitInfluence() { TraitId = GenericTrait, Points = 25, Interaction = TraitInteraction.N };
            }

            var config = model.Config;
            var interactionPoints = new Dictionary<string, int>();

            // The table is rebuilt on every call. A config listing the same interaction twice
            // makes Dictionary.Add throw.
            foreach (var x in config.traitPoints)
            {
                interactionPoints.Add(x.interaction.ToString(), x.points);
            }

            string traitInteraction;
            if (pinTraits.TryGetValue(GenericTrait, out traitInteraction)) {
                // The pin's interaction string must be a key of the table, or the indexer throws
                // KeyNotFoundException.
                return new TraitInfluence() { TraitId = GenericTrait, Points = interactionPoints[traitInteraction], Interaction = traitInteraction.ToEnum<TraitInteraction>() };
            }

            foreach (var x in characterTraits)
            {
                var traitName = x.name;
                string interaction;

                if (!pinTraits.TryGetValue(traitName, out interaction)) {
                    continue;
                }

                return new TraitInfluence() { TraitId = traitName, Points = interactionPoints[interaction], Interaction = interaction.ToEnum<TraitInteraction>() };
            }

            return new TraitInfluence() { TraitId = GenericTrait, Points = 25, Interaction = TraitInteraction.N };
        }
    }
}
