/*
 * Single shared factory that creates prioritized providers and links them. When a provider becomes
 * busy, every provider registered with a smaller priority number is disabled. When it goes idle,
 * they are re-enabled.
 */
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Common.Tickets
{
    public class TicketsProvidersFactory : ITicketsProvidersFactory
    {
        private static TicketsProvidersFactory _instance = null;

        public TicketsProvidersPriorities TicketsProviders { get; protected set; }

        private TicketsProvidersFactory() {
            TicketsProviders = new TicketsProvidersPriorities();
        }

        public static TicketsProvidersFactory GetInstance()
        {
            if (_instance == null) {
                _instance = new TicketsProvidersFactory();
            }

            return _instance;
        }

        public ITicketsProvider GetTicketsProvider (uint maxActiveTickets, uint priority) {
            AdvancedTicketsProvider ticketsProvider = new AdvancedTicketsProvider(maxActiveTickets);

            TicketsProviders.AddTicketsProvider(ticketsProvider, priority);

            ticketsProvider.OnActiveStateChanged += TicketsProviderActiveStateChangedHandler;

            return ticketsProvider;
        }

        private void TicketsProviderActiveStateChangedHandler(AdvancedTicketsProvider provider) {
            List<AdvancedTicketsProvider> priorityProviders = TicketsProviders.getProvidersWithLessPriority(provider);

            bool enabled = !provider.Active;

            // Walks the smaller-priority list from the last registered provider to the first. On
            // re-enable it stops at the first provider that turns active again and leaves the rest
            // disabled; that provider's own handler then disables the ones below it.
            for (int i = priorityProviders.Count - 1; i >= 0; i--) {
                if (enabled) {
                    priorityProviders[i].Enabled = true;
                    if (priorityProviders[i].Active) {
                        break;
                    }
                }
                else {
                    priorityProviders[i].Enabled = false;
                }
            }
        }
    }
}
