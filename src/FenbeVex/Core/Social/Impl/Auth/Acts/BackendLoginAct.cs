/*
 * Backend act that logs in with the given login type and the Facebook access token held in the
 * settings. On success it writes the returned user id back into those settings.
 */
using FenbeVex.Core.Network;
using FenbeVex.Core.Social.Backend.acts;
using FenbeVex.Core.Social.Backend.Requests;
using FenbeVex.Core.Social.Backend.responses;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Tickets;
using FenbeVex.Core.Social.Impl.Auth.Requests;

namespace FenbeVex.Core.Social.Impl.Auth.Acts {
    public class BackendLoginAct : AbstractBackendAct, IBackendAct, IBackendLoginAct {

        private readonly string _loginType;

        public BackendLoginAct (string loginType, IBackendServiceSettings settings, ITransport transport, ITicketsProvider ticketProvider) : base (settings, transport, ticketProvider) {
           _loginType = loginType;
        }

        override protected string Gateway {
            get { return "/v1.0/auth/login"; }
        }

        override protected BackendRequest BeRequest {
            // Built anew on each read, so it carries the token the settings hold at that moment.
            get { return new LoginRequest (_loginType, Settings.FacebookAccessToken); }
        }

        override protected void UrlActCompleteHandler(BackendResponse response)
        {
            // An invalid response fails the act with the backend's error text and code, and
            // nothing is written to the settings.
            if (!IsResponseValid (response)) {
                SetComplete (false, "Can't perform action " + ActName + ": " + response.body.error + " Code: " + response.body.errorCode, false);
                return;
            }

            Response = response;

            // Settings must also implement IUpdatableBackendServiceSettings; otherwise the cast
            // gives null and the next line throws.
            IUpdatableBackendServiceSettings updatableSettings = Settings as IUpdatableBackendServiceSettings;
            updatableSettings.ApplicationUserId = Response.body.GetData<BackendLoginResponse>().uid;
            SetComplete(true, null, false);
        }

        public class BackendLoginResponse {
            public bool authPass;
            public bool isNewUser;
            public string lastLoginBySameType;
            public string uid;
            public string lastLogin;
            public string signUpDate;
            public string accessToken;
        }
    }
}
