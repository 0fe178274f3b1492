/*
 * Ticket provider that can be paused and that reports when it goes from idle to busy and back.
 * While Enabled is false, no queued ticket is activated; setting it true again activates queued
 * tickets up to the limit.
 */
using System;

namespace FenbeVex.Core.Social.Common.Tickets
{
    public class AdvancedTicketsProvider : TicketsProvider
    {
        public AdvancedTicketsProvider (uint maxActiveTickets) : base(maxActiveTickets) {
        }

        public Action<AdvancedTicketsProvider> OnActiveStateChanged { get; set; }

        public bool Active { get; protected set; }

        private bool _enabled = true;

        public bool Enabled {
            get {
                return _enabled;
            }

            set {
                if (_enabled != value) {
                    _enabled = value;

                    if (_enabled) {
                        CheckActiveTickets();
                    }
                }
            }
        }

        protected override bool ActivateTicket() {
            if (Enabled) {
                bool activated = base.ActivateTicket();

                // Active turns true only on a move away from zero active tickets, so the change is
                // reported once rather than on every activation.
                if (!Active && _activeTickets.Count > 0) {
                    Active = true;

                    if (OnActiveStateChanged != null) {
                        OnActiveStateChanged(this);
                    }
                }

                return activated;
            }

            return false;
        }

        protected override void TicketReleasedHandler(ITicket ticket) {
            base.TicketReleasedHandler(ticket);

            // Idle is reported only when the last active ticket is gone. The base handler has
            // already activated any waiting ticket, so a queue keeps the provider active.
            if (Active && _activeTickets.Count == 0) {
                Active = false;

                if (OnActiveStateChanged != null) {
                    OnActiveStateChanged(this);
                }
            }
        }
    }
}
