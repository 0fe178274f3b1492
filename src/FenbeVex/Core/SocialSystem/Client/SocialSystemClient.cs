/*
 * Backend client that turns each request into a BasicBackendAction built from the injected
 * settings and transport. It wires the action's connection-lost events to the forced-logout
 * handlers and starts it at once. When an action completes, OnRequestComplete maps its error code
 * either to raising OnForceLogout, for the auth error, or to a log line. The constructor sets
 * nothing, so the container must fill the injected fields before MakeRequest is called.
 */
namespace FenbeVex.Core.SocialSystem.Client
{
    using System;
    using FenbeVex.Core.Network;
    using FenbeVex.Core.Social.Backend.acts;
    using FenbeVex.Core.Social.Backend.settings;
    using FenbeVex.IoC;
    using Assets.Hollywood.Views;
    using UnityEngine;

    public class SocialSystemClient : ISocialSystemClient
    {
        public event Action OnForceLogout;

        public const uint MaintenanceErrorCode = 1005;
        public const uint WrongMzTokenErrorCode = 1004;
        public const uint InvalidFbSessionErrorCode = 1007;
        public const uint STATUS_AUTH_ERROR = 1100;
        public const uint STATUS_CANNOT_ACCEPT_MORE = 6001;
        public const uint STATUS_BAD_REQUEST = 4000;
        public static readonly uint MaintenanceTimeout = 3000;

        [Inject]
        private IBackendServiceSettings settings;

        [Inject]
        private ITransport transport;

        [Inject]
        private ViewUtil viewUtils;

        protected DateTime FirstMaintenanceResponseReceivedAt;

        public SocialSystemClient()
        {
        }

        public IBackendAct MakeRequest(IBackendRequest request)
        {
            var act = new BasicBackendAction(settings, transport, null, request);
            // Here += adds the handlers OnForceLogout holds at this moment. Handlers subscribed
            // later are not reached through this action, and if none are subscribed, nothing is
            // added.
            act.OnRemoteConnectionLost += OnForceLogout;
            act.OnBackendConnectionLost += OnForceLogout;

            // The handler is attached before Perform, so it is in place before the action starts.
            act.TriggerOnComplete<BasicBackendAction>(OnRequestComplete);
            act.Perform();
            return act;
        }

        private void OnRequestComplete(BasicBackendAction action)
        {
            // Code 1100 is treated as the user being logged in on two devices and forces a logout.
            // Codes without a case pass with no action beyond what the caller does with the act.
            switch (action.errorCode)
            {
                case STATUS_AUTH_ERROR:
                    Debug.Log("User logged in on 2 devices. Will log out!");
                    // Raises the event only when a subscriber is attached.
                    var forceLogout = OnForceLogout;
                    if (forceLogout != null)
                    {
                        forceLogout();
                    }
                    break;
                case WrongMzTokenErrorCode:
                    Debug.LogError(string.Format("[{0}] {1}", this, "Wrong GARTALIN Token!"));
                    break;
                case InvalidFbSessionErrorCode:
                    Debug.LogError(string.Format("[{0}] {1}", this, "Invalid Fb session!"));
                    break;
                case STATUS_CANNOT_ACCEPT_MORE:
                    Debug.Log("Trying to accept or reject more messages than were received.");
                    break;
                case STATUS_BAD_REQUEST:
                    Debug.Log("Bad Request: Required field authToken for AuthDataContainer is not present");
                    break;
            }
        }
    }
}
