/*
 * Completes once every act in a set has finished, whatever each act's result. It does not start
 * the acts; it only attaches a completion handler to each one and counts down.
 */
using FenbeVex.Core.Network;
using FenbeVex.Core.Social.Backend.acts;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Tickets;
using FenbeVex.Utilities;
using System.Collections.Generic;

namespace FenbeVex.Core.SocialSystem.Client
{
    public class BatchBackendAction : AbstractAct
    {
        private int requestsCount;

        public BatchBackendAction(IEnumerable<IBackendAct> actions) : base()
        {
            // The sequence is counted before handlers are attached; with no actions the count is
            // zero and the batch completes at once.
            List<IBackendAct> requests = new List<IBackendAct>(actions);
            this.requestsCount = requests.Count;

            if(requestsCount == 0)
            {
                SetComplete();
            }

            actions.ForEach((IBackendAct action) =>
            {
                action.TriggerOnComplete<IBackendAct>(OnRequestFinished);
            });
        }

        /// <summary>
        /// Each finished act lowers the count. With three acts the count goes 3, 2, 1, 0 and the
        /// batch completes on the third, even if some of them failed.
        /// </summary>
        private void OnRequestFinished(IBackendAct action)
        {
            requestsCount--;

            if(requestsCount == 0)
            {
                SetComplete();
            }
        }
    }
}
