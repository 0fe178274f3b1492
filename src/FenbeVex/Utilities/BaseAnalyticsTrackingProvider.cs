/*
 * Base for tracking providers that routes messages to an injected logger. SendToLogger counts
 * every call, whether logged or not, and writes "[tag] [count] msg" only when logging is enabled
 * or forced. For example, the third call with tag X and msg hi yields "[X] [3] hi".
 */
using UnityEngine;
using FenbeVex.IoC.MCVS;
using FenbeVex.IoC;
using FenbeVex.Patterns;

namespace FenbeVex.Utilities
{
    public abstract class BaseAnalyticsTrackingProvider : ISingleton, IManager
    {
        [Inject]
        protected ILogger logger;

        protected string tag;
        protected bool logEnabled;

        private int trackingCounter;

        protected BaseAnalyticsTrackingProvider()
        {
            tag = "BaseAnalyticsTrackingProvider";
        }

        public virtual void Init(string appGUID, bool logEnabled)
        {
            this.logEnabled = logEnabled;
        }

        protected void SendToLogger(string msg, bool forceLog = false)
        {
            trackingCounter++;

            if (logEnabled || forceLog)
            {
                logger.Log(string.Format("[{0}] [{1}] {2}", tag, trackingCounter, msg));
            }
        }
    }
}
