/*
 * Logs out by running a FacebookLogoutAct. Only when that succeeds are the application token and
 * the Facebook access token cleared from the shared backend settings and Loggedout set. A failure
 * is passed on with its message and the settings are left as they were.
 */
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Tickets;

namespace FenbeVex.Core.Social.Impl.Auth.Acts
{
    public class LogoutAct : AbstractAct, ILogoutAct
    {
        protected IFacebookLogoutAct FbAct;
        protected IUpdatableBackendServiceSettings Settings;

        /// <summary>
        /// Set to false at each Start and becomes true only after the Facebook logout succeeds.
        /// </summary>
        public bool Loggedout { get; private set; }

        public LogoutAct(IUpdatableBackendServiceSettings settings, ITicketsProvider ticketProvider = null) : base(ticketProvider)
        {
            Settings = settings;
        }

        public override void Uninit()
        {
            FbAct = null;
            Settings = null;
            base.Uninit();
        }

        protected override void Start()
        {
            base.Start();

            Loggedout = false;

            // The child act is created without the ticket provider this act received.
            FbAct = new FacebookLogoutAct();
            FbAct.TriggerOnComplete<IFacebookLogoutAct>(FacebookLogoutCompleteHandler);
            FbAct.Perform();
        }

        private void FacebookLogoutCompleteHandler(IFacebookLogoutAct act)
        {
            if (act.Success)
            {
                Settings.ApplicationToken = null;
                Settings.FacebookAccessToken = null;
                Loggedout = true;
                SetComplete();
            }
            else
            {
                SetComplete(false, act.ErrorMessage);
            }
        }
    }
}
