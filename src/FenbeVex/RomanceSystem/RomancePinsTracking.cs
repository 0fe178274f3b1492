using System;
using FenbeVex.IoC;
using FenbeVex.Controller;
using FenbeVex.Game.StateMachines;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
    public class RomancePinsTracking : IRomancePinsTracking
    {
        public event Action<TraitInfluence, string> OnTraitInteraction;

        [Inject]
        IRomanceModel romanceModel;
        [Inject]
        ICommandExecutor commandExecutor;

        /// <summary>
        /// Null until first read. After that it is kept in step by TrackInteraction.
        /// </summary>
        private int? totalPins;

        /// <remarks>
        /// Optimization here, total pins count is being calculated when it is needed for the first time and cached after
        /// to optimize it we can increment cached value instead of calculation every time clicking pin
        /// </remarks>
        public int TotalPins
        {
            get
            {
                return totalPins ?? (totalPins = CalculatePinsCount()).Value;
            }
        }

        public void TrackInteraction(TraitInfluence traitInfluence, string characterId)
        {
            // The persistent counter is updated first, so a recount would include this tap.
            commandExecutor.Execute(new IncrementRomancePinsCounterCommand(traitInfluence.Interaction));
            // Adding to null gives null, so before the first read no increment is lost. The later
            // recount already includes it.
            totalPins = totalPins + 1;

            OnTraitInteraction.Dispatch(traitInfluence, characterId);
        }

        public int GetInteractionCount(TraitInteraction interaction)
        {
            var model = this.romanceModel;
            var counters = model.TrackingData.InteractionCounters;
            int count = 0;
            return counters.TryGetValue((int)interaction, out count) ? count : 0;
        }

        private int CalculatePinsCount()
        {
            var model = this.romanceModel;
            var counters = model.TrackingData.InteractionCounters;
            int count = 0;

            foreach (var val in counters.Values)
            {
                count += val;
            }

            return count;
        }
    }
}
