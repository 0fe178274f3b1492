/*
 * Records one pin interaction of a given kind. It adds one to that interaction's counter in the
 * shared tracking data of the injected romance model. A kind with no counter yet starts from zero.
 */
using System.Collections.Generic;
using FenbeVex.IoC.Commands;

namespace FenbeVex.RomanceSystem
{
    public class IncrementRomancePinsCounterCommand : Command
    {
        [FenbeVex.IoC.Inject]
        private IRomanceModel model;

        private TraitInteraction interaction;

        public IncrementRomancePinsCounterCommand(TraitInteraction interaction)
        {
            this.interaction = interaction;
        }

        public override CommandResult Execute()
        {
            Dictionary<int, int> counters = model.TrackingData.InteractionCounters;

            int counter;
            if (!counters.TryGetValue((int)interaction, out counter))
            {
                counter = 0;
            }

            // Writing through the indexer creates the key on first use. For example, a missing key
            // becomes 1.
            counters[(int)interaction] = counter + 1;

            return Success;
        }
    }
}
