/*
 * Turns any IBackendRequest into a backend act. The gateway comes from the request. Each read of
 * BeRequest builds a new BackendRequest whose body is the request's data and whose auth block
 * carries the user ID and the application token. Because the settings are read at that moment, a
 * token stored after construction, such as the one LoginAct saves, is the one sent.
 */
using FenbeVex.Core.Network;
using FenbeVex.Core.Social.Backend.acts;
using FenbeVex.Core.Social.Backend.Requests;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Tickets;

namespace FenbeVex.Core.SocialSystem.Client
{
    public class BasicBackendAction : AbstractBackendAct
    {
        private IBackendRequest request;
        private IBackendServiceSettings settings;

        public BasicBackendAction(IBackendServiceSettings settings, ITransport transport, ITicketsProvider ticketProvider, IBackendRequest request) : base(settings, transport, ticketProvider)
        {
            this.request = request;
            this.settings = settings;
        }

        protected override string Gateway
        {
            get
            {
                return request.Gateway;
            }
        }
        
        /// <summary>
        /// The auth payload placed beside the request body.
        /// </summary>
        class AuthRequestBody
        {
            public string uid;
            public string authToken;
        }

        protected override BackendRequest BeRequest
        {
            get
            {
                return new BackendRequest
                {
                    body = request.Data,
                    auth = new AuthRequestBody
                    {
                        uid = settings.ApplicationUserId,
                        authToken = settings.ApplicationToken
                    }
                };
            }
        }
    }
}
