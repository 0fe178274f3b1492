/*
 * Hands out tickets with at most _maxActiveTickets active at once; zero means no limit. GetTicket
 * queues a ticket, reusing a released one if any are pooled, and activates queued tickets while
 * slots are free. Releasing an active ticket frees a slot and activates the next waiting one.
 */
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Common.Tickets
{
    public class TicketsProvider : ITicketsProvider
    {
        protected readonly List<Ticket> _activeTickets;
        protected readonly List<Ticket> _queuedTickets;
        protected readonly List<Ticket> _releasedTickets;

        protected readonly uint _maxActiveTickets;

        public TicketsProvider (uint maxActiveTickets) {

            _maxActiveTickets = maxActiveTickets;

            _activeTickets = new List<Ticket>();
            _queuedTickets = new List<Ticket>();
            _releasedTickets = new List<Ticket>();
        }

        public ITicket GetTicket() {
            Ticket ticket;
            if (_releasedTickets.Count > 0) {
                // The most recently released ticket is reused first.
                ticket = _releasedTickets[_releasedTickets.Count - 1];
                _releasedTickets.RemoveAt(_releasedTickets.Count - 1);
            }
            else {
                ticket = new Ticket(TicketReleasedHandler);
            }

            // Tickets go in at the front and are taken from the back, so they activate in request
            // order.
            _queuedTickets.Insert(0, ticket);

            CheckActiveTickets();

            return ticket;
        }

        /// <summary>
        /// Loops until no ticket can be activated, so one call can fill several free slots.
        /// </summary>
        protected void CheckActiveTickets()
        {
            while (ActivateTicket()) { }
        }

        protected virtual bool ActivateTicket() {
            // With a limit of 2, three GetTicket calls activate the first two before they return.
            // The third waits until one of them is released.
            if (_queuedTickets.Count > 0 && (_activeTickets.Count < _maxActiveTickets || _maxActiveTickets == 0)) {
                Ticket ticket = _queuedTickets[_queuedTickets.Count - 1];
                _queuedTickets.RemoveAt(_queuedTickets.Count - 1);

                _activeTickets.Add(ticket);

                ticket.SetActive();

                return true;
            }

            return false;
        }

        protected virtual void TicketReleasedHandler(ITicket pTicket) {
            Ticket ticket = (Ticket)pTicket;

            int index = _activeTickets.IndexOf(ticket);
            // Tickets in neither the active nor the queued list are ignored, so releasing twice
            // does not pool the same ticket twice.
            if (index >= 0) {
                _activeTickets.RemoveAt(index);
                _releasedTickets.Add(ticket);

                CheckActiveTickets();
            }
            else if (_queuedTickets.Remove(ticket)) {
                _releasedTickets.Add(ticket);
            }
        }
    }
}
