/*
 * Logs a user in with Facebook and then with the backend, as a chain of child acts. A
 * FacebookLoginAct runs first; on success, a Graph API query for /me supplies the user's name and
 * ID. That ID is checked against the ID linked to the savegame. The Facebook data is then written
 * into the shared backend settings and a BackendLoginAct is run. The application token from the
 * backend response is stored last, and only then does this act succeed.
 */
using FenbeVex.Core.Network;
using FenbeVex.Core.Social.Backend.responses;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Tickets;
using FenbeVex.Core.Social.Facebook.Components.Permissions;
using FenbeVex.Core.Social.Facebook.Settings;
using FenbeVex.Core.Social.Impl.Auth.Responses;
using FenbeVex.Core.SocialSystem;
using UnityEngine;

namespace FenbeVex.Core.Social.Impl.Auth.Acts
{
    public class LoginAct : AbstractAct, ILoginAct
    {
        /// <summary>
        /// Passed to BackendLoginAct as the login type.
        /// </summary>
        public static readonly string LoginType = "facebook";
        
        protected FacebookLoginAct FbAct;
        protected BackendLoginAct BeAct;

        protected FacebookPermissions InitialRequestedPermissions;
        protected IUpdatableBackendServiceSettings BackendServiceSettings;
        protected IFacebookServiceSettings FacebookServiceSettings;
        protected ITransport Transport;
        protected ISocialSystemPersistentModel PersistentModel;

        public LoginAct(FacebookPermissions initialRequestedPermissions, IUpdatableBackendServiceSettings backendServiceSettings, IFacebookServiceSettings facebookServiceSettings, ITransport transport, ISocialSystemPersistentModel persistentModel, ITicketsProvider ticketProvider = null) : base(ticketProvider)
        {
            InitialRequestedPermissions = initialRequestedPermissions;
            BackendServiceSettings = backendServiceSettings;
            FacebookServiceSettings = facebookServiceSettings;
            Transport = transport;
            PersistentModel = persistentModel;
        }

        public bool LoggedinOnFacebook { get; protected set; }

        public bool LoggedinOnBackend { get; protected set; }

        public FacebookPermissions GrantedPermissions { get; protected set; }
        
        /// <summary>
        /// Drops the child acts and the settings. Callbacks still in flight check Uninited before
        /// they touch these fields.
        /// </summary>
        public override void Uninit()
        {
            FbAct = null;
            BeAct = null;
            InitialRequestedPermissions = FacebookPermissions.None;
            BackendServiceSettings = null;
            FacebookServiceSettings = null;

            base.Uninit();
        }

        protected override void Start()
        {
            base.Start();

            // Both flags are reset, so a repeated Perform starts from the logged-out state.
            LoggedinOnFacebook = false;
            LoggedinOnBackend = false;

            FbAct = new FacebookLoginAct(FacebookServiceSettings, InitialRequestedPermissions);
            FbAct.TriggerOnComplete<IFacebookLoginAct>(FacebookLoginCompleteHandler);
            FbAct.Perform();
        }

        /// <summary>
        /// On Facebook success, the /me query fetches the user's name and ID. On failure, the
        /// child's message and cancelled flag are passed on unchanged.
        /// </summary>
        private void FacebookLoginCompleteHandler(IFacebookLoginAct act)
        {
            if (act.Success)
            {

                global::Facebook.Unity.FB.API("/me", global::Facebook.Unity.HttpMethod.GET, ApiQueryCallback);

            }
            else
            {
                SetComplete(false, act.ErrorMessage, act.Cancelled);
            }
        }

        private void ApiQueryCallback(global::Facebook.Unity.IGraphResult result)
        {
            if (!Uninited)
            {
                // The name is the first key's value and the ID is the last key's value, so this
                // depends on the dictionary's order. For keys in the order name, id with values
                // "Ann" and "42", name is "Ann" and id is "42".
                if (result != null && result.ResultDictionary.Count > 0)
                {

                    string id_key = System.Linq.Enumerable.Last(result.ResultDictionary.Keys);
                    string id = result.ResultDictionary[id_key].ToString();

                    string name_key = System.Linq.Enumerable.First(result.ResultDictionary.Keys);
                    string name = result.ResultDictionary[name_key].ToString();

                    // A savegame already linked to a user ID accepts only that same ID. A null or
                    // empty linked ID accepts any user.
                    if (!string.IsNullOrEmpty(PersistentModel.LinkedUserID) && PersistentModel.LinkedUserID != id)
                    {
                        SetComplete(false, "User ID " + id + " does not match the User ID linked to this savegame: " + PersistentModel.LinkedUserID);
                    }
                    else
                    {
                        BackendServiceSettings.FacebookUserName = name;
                        BackendServiceSettings.FacebookUserID = id;
                        ProceedToLoginOnBackend();
                    }

                }
                else
                {
                    SetComplete(false, "No Result from ApiQuery in LoginAct");
                }
            }
            else
            {
                SetComplete(false, "Act was uninited while performing");
            }
        }

        /// <summary>
        /// The Facebook token and granted permissions are copied into the shared backend settings
        /// before BackendLoginAct is created.
        /// </summary>
        private void ProceedToLoginOnBackend()
        {
            LoggedinOnFacebook = true;
            BackendServiceSettings.FacebookAccessToken = FbAct.FacebookAccessToken;
            GrantedPermissions = FbAct.GrantedPermissions;
            BackendServiceSettings.GrantedPermissions = GrantedPermissions;

            BeAct = new BackendLoginAct(LoginType, BackendServiceSettings, Transport, TicketProvider);
            BeAct.TriggerOnComplete<IBackendLoginAct>(BackEndLoginCompleteHandler);
            BeAct.Perform();
        }

        private void BackEndLoginCompleteHandler(IBackendLoginAct act)
        {
            // If either act was uninited, the backend result is dropped and this method does not
            // complete the act.
            if (!act.Uninited && !Uninited)
            {
                if (act.Success)
                {
                    BackendResponse response = act.Response;
                    LoggedinOnBackend = true;
                    // The backend's accessToken becomes the application token. BasicBackendAction
                    // later sends it as authToken.
                    BackendServiceSettings.ApplicationToken = response.body.GetData<LoginResponseBody>().accessToken;
                    Debug.Log($"[{GetType().Name}] Login Success UserId={BackendServiceSettings.ApplicationUserId} FacebookAppId={FacebookServiceSettings.ApplicationId}");
                    SetComplete();
                }
                else
                {
                    SetComplete(false, act.ErrorMessage);
                }
            }
        }
    }
}
