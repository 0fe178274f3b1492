/*
 * Stands in for the backend client by answering requests from canned JSON bodies instead of the
 * network. The constructor fills one MockTransport with a response body for each of four gateway
 * paths. MakeRequest wraps each request in a BasicBackendAction over that transport, attaches
 * OnRequestComplete and starts the action. When an action finishes, OnRequestComplete reads its
 * error code: the auth error raises OnForceLogout, and three other codes are only logged. The
 * returned act is already running, so callers read its result through their own completion
 * handlers.
 */
namespace FenbeVex.Core.SocialSystem.Client
{
    using System;
    using FenbeVex.Core.Network;
    using FenbeVex.Core.Social.Backend.acts;
    using FenbeVex.Core.Social.Backend.settings;
    using UnityEngine;

    public class FakeSocialSystemClient : ISocialSystemClient
    {
        /// <summary>
        /// OnRequestComplete compares these values against the finished action's errorCode.
        /// MaintenanceErrorCode has no case there, so a 1005 result gets no handling from this
        /// class.
        /// </summary>
        public const uint MaintenanceErrorCode = 1005;
        public const uint WrongMzTokenErrorCode = 1004;
        public const uint InvalidFbSessionErrorCode = 1007;
        public const uint STATUS_AUTH_ERROR = 1100;
        public const uint STATUS_CANNOT_ACCEPT_MORE = 6001;

        /// <summary>
        /// Every action this client creates shares this transport, and its routes are fixed once in
        /// the constructor.
        /// </summary>
        private readonly MockTransport transport;

        public event Action OnForceLogout;

        /// <summary>
        /// Canned incoming list of six requests, from uids 7, 8, 9, 10, 11 and 1. It holds one
        /// questReward, four invite entries keyed accepted and one purchasedGift, each with
        /// sentCount 1 and acceptedCount 0.
        /// </summary>
        private const string GetIncommingResponse =
@"{
    ""response"": {
        ""status"": true,
        ""data"": {
            ""requests"": [
{
                    ""uid"": ""7"",
                    ""category"": ""friends"",
                    ""type"": ""questReward"",
                    ""key"": ""844"",
                    ""sentCount"": 1,
                    ""acceptedCount"": 0,
                    ""lastSentAt"": 1501854909,
                    ""lastAcceptedAt"": 0
                },
                {
                    ""uid"": ""8"",
                    ""category"": ""friends"",
                    ""type"": ""invite"",
                    ""key"": ""accepted"",
                    ""sentCount"": 1,
                    ""acceptedCount"": 0,
                    ""lastSentAt"": 1501854909,
                    ""lastAcceptedAt"": 0
                },
                {
                    ""uid"": ""9"",
                    ""category"": ""friends"",
                    ""type"": ""invite"",
                    ""key"": ""accepted"",
                    ""sentCount"": 1,
                    ""acceptedCount"": 0,
                    ""lastSentAt"": 1501854909,
                    ""lastAcceptedAt"": 0
                },
                {
                    ""uid"": ""10"",
                    ""category"": ""friends"",
                    ""type"": ""invite"",
                    ""key"": ""accepted"",
                    ""sentCount"": 1,
                    ""acceptedCount"": 0,
                    ""lastSentAt"": 1501854909,
                    ""lastAcceptedAt"": 0
                },
                {
                    ""uid"": ""11"",
                    ""category"": ""friends"",
                    ""type"": ""invite"",
                    ""key"": ""accepted"",
                    ""sentCount"": 1,
                    ""acceptedCount"": 0,
                    ""lastSentAt"": 1501854909,
                    ""lastAcceptedAt"": 0
                },
                {
                    ""uid"": ""1"",
                    ""category"": ""friends"",
                    ""type"": ""purchasedGift"",
                    ""key"": ""PlayerFCustomization_Dress01_3_1"",
                    ""sentCount"": 1,
                    ""acceptedCount"": 0,
                    ""lastSentAt"": 1501854909,
                    ""lastAcceptedAt"": 0
                }
            ]
        },
        ""apiVersion"": ""1.0"" 
    },
    ""version"": ""master.9dd878e"" 
}";
        /// <summary>
        /// Empty sent list, so any reader of sent messages through this client sees no requests.
        /// </summary>
        private const string GetSentResponse =
@"{
    ""response"": {
        ""status"": true,
        ""data"": {
            ""requests"": []
        },
        ""apiVersion"": ""1.0"" 
    },
    ""version"": ""master.9dd878e"" 
}";

        /// <summary>
        /// Single sent request of type purchasedGift to uid 3, with sentCount 1 and nothing
        /// accepted yet.
        /// </summary>
        private const string SendResponse =
@"{""response"":{""status"":true,""data"":{""sentRequest"":{""uid"":""3"",""category"":""friends"",""type"":""purchasedGift"",""key"":""3"",""sentCount"":1,""acceptedCount"":0,""lastSentAt"":1499689741,""lastAcceptedAt"":0}},""apiVersion"":""1.0""},""version"":""master.ee154ea""}";

        /// <summary>
        /// Failure body with status false and errorCode 1100, the same value as STATUS_AUTH_ERROR.
        /// It is served for the register path.
        /// </summary>
        private const string InvalidAccessResponse =
@"{""response"":{""status"": false,""error"":""Invalid access data"",""errorCode"": 1100},""version"":""master.ee154ea""}";

        public FakeSocialSystemClient()
        {
            // Each Add pairs a gateway path, written with its version prefix like the request
            // Gateway values, with the body to return for it.
            transport = new MockTransport();
            transport.Add("/v1.0/message/getIncoming", GetIncommingResponse);
            transport.Add("/v1.0/message/getSent", GetSentResponse);
            transport.Add("/v1.0/message/send", SendResponse);
            transport.Add("/v1.0/auth/register", InvalidAccessResponse);
        }

        public IBackendAct MakeRequest(IBackendRequest request)
        {
            // A fresh BackendServiceSettings is built for every request instead of using injected
            // settings. Null goes in the third argument, as in SocialSystemClient.
            var act = new BasicBackendAction(new BackendServiceSettings(), transport, null, request);
            // The handler is attached before Perform, so it is in place before the action starts.
            act.TriggerOnComplete<BasicBackendAction>(OnRequestComplete);
            act.Perform();
            return act;
        }

        private void OnRequestComplete(BasicBackendAction action)
        {
            // Codes without a case, such as MaintenanceErrorCode, trigger nothing here. The caller
            // still holds the act and reads its outcome itself.
            switch (action.errorCode)
            {
                case STATUS_AUTH_ERROR:
                    // Raises the event only when something has subscribed to
                    // OnForceLogout.
                    OnForceLogout?.Invoke();
                    break;
                case WrongMzTokenErrorCode:
                    Debug.LogError(string.Format("[{0}] {1}", this, "Wrong GARTALIN Token!"));
                    break;
                case InvalidFbSessionErrorCode:
                    Debug.LogError(string.Format("[{0}] {1}", this, "Invalid Fb session!"));
                    break;
                case STATUS_CANNOT_ACCEPT_MORE:
                    // Unlike SocialSystemClient, this branch also logs the raw response body.
                    Debug.Log("Trying to accept more messages than were received. Response Body:  " + action.Response.body);
                    break;
            }
        }
    }
}
