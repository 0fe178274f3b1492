/*
 * Handle for one slot granted by a provider. The provider calls SetActive when a slot opens and
 * the holder calls Release when done. Release hands the ticket back through the onRelease callback
 * so it can be pooled and reused.
 */
using System;
using UnityEngine;

namespace FenbeVex.Core.Social.Common.Tickets
{
    public class Ticket : ITicket
    {
        /// <summary>
        /// Shared by all tickets. An id is taken from it on first access to TicketId, so numbering
        /// follows first use, not creation.
        /// </summary>
        private static uint _actionsCount = 0;

        public bool Active { get; protected set; }

        public Action OnActive { get; set; }

        private Action OnActiveInternal { get; set; }

        private Action<ITicket> OnRelease { get; set; }

        private string _ticketId = null;

        protected string TicketId {
            get {
                if (_ticketId == null) {
                    _ticketId = GetNewTicketId();
                }
                return _ticketId;
            }
        }

        /// <summary>
        /// onRelease may be null; Release then only resets the ticket.
        /// </summary>
        public Ticket(Action<ITicket> onRelease = null) {
            OnRelease = onRelease;

            Debug.Log("[" + GetType().Name + "] " + "Ticket Created!");
        }

        public void Release() {
            Debug.Log("[" + GetType().Name + "] " + "Ticket Released. Status: " + Active);
            Active = false;

            OnActive = null;
            OnActiveInternal = null;

            if (OnRelease != null) {
                OnRelease(this);
            }
        }

        /// <summary>
        /// Only the first handler is kept, until Release clears it. If the ticket is already
        /// active, the handler runs at once. This covers a ticket that the provider's GetTicket
        /// activated before the caller could subscribe.
        /// </summary>
        public void TriggerOnActivation(Action handler) {
            if (OnActiveInternal != null)
                return;

            OnActiveInternal += handler;
            if (Active) {
                if (OnActiveInternal != null) {
                    OnActiveInternal();
                }
                Debug.Log("[" + GetType().Name + "] " + "Triggered!");
            }
        }

        public void SetActive() {
            Debug.Log("[" + GetType().Name + "] " + "Trying to activate Ticket. Initial Status: " + Active);
            if (!Active) {
                Debug.Log("[" + GetType().Name + "] " + "Ticket Activated!");
                Active = true;

                if (OnActive != null) {
                    OnActive();
                }

                if (OnActiveInternal != null) {
                    OnActiveInternal();
                }
            }
        }

        public override string ToString() {
            return "[" + GetType().Name + "]" + " id:" + TicketId;
        }

        private static string GetNewTicketId() {
            // Zero-padded to seven digits, e.g. 42 becomes "0000042".
            string newActionId = _actionsCount.ToString("D7");

            _actionsCount++;

            return newActionId;
        }
    }
}
