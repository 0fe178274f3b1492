/*
 * Declares pin interaction tracking: a total pin count, a tracking call per character, counts per
 * interaction, and an event.
 */
using System;

namespace FenbeVex.RomanceSystem
{
    public interface IRomancePinsTracking
    {
        event Action<TraitInfluence, string> OnTraitInteraction;
        int TotalPins { get; }
        void TrackInteraction(TraitInfluence traitInfluence, string characterId);
        int GetInteractionCount(TraitInteraction interaction);
    }
}
