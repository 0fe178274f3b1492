/*
 * Registry of providers and their priorities, kept in two parallel lists that share indexes.
 */
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Common.Tickets
{
    public class TicketsProvidersPriorities
    {
        private List<AdvancedTicketsProvider> _ticketsProviders = new List<AdvancedTicketsProvider> ();
        private List<uint> _priorities = new List<uint> ();

        public TicketsProvidersPriorities () {
        }

        public void AddTicketsProvider(AdvancedTicketsProvider ticketsProvider, uint priority) {
            _ticketsProviders.Add(ticketsProvider);
            _priorities.Add(priority);
        }

        /// <summary>
        /// Returns the providers whose priority number is strictly smaller, in registration order.
        /// Equal priorities are left out, and an unregistered provider gets an empty list. E.g.
        /// with A=0, B=2, C=1, asking for B returns A and C.
        /// </summary>
        public List<AdvancedTicketsProvider> getProvidersWithLessPriority (AdvancedTicketsProvider ticketsProvider) {
            List<AdvancedTicketsProvider> priorityTicketsProviders = new List<AdvancedTicketsProvider>();

            int index = _ticketsProviders.IndexOf(ticketsProvider);
            if (index >= 0) {
                uint priority = _priorities[index];

                for (int i = 0; i < _priorities.Count; i++) {
                    if (_priorities[i] < priority) {
                        priorityTicketsProviders.Add(_ticketsProviders[i]);
                    }
                }
            }

            return priorityTicketsProviders;
        }
    }
}
