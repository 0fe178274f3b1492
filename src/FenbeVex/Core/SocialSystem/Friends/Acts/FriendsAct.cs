/*
 * Builds the list of Facebook friends who also play the game by chaining two requests. Start asks
 * Facebook for the user's friends. On success, a FriendsBackendRequest carrying the Facebook
 * access token goes to the backend, and when that succeeds MergeFriends joins the two results
 * before the act completes. A failure at either step completes the act with that step's error
 * message and leaves Friends and InvitableFriends null. The nested data classes match the JSON
 * shapes read from Facebook and from the backend.
 */
namespace FenbeVex.Core.SocialSystem.Friends.Acts
{
    using System.Collections.Generic;
    using FenbeVex.Core.Social.Common.Acts;
    using FenbeVex.Core.Social.Impl.Auth;
    using FenbeVex.Core.SocialSystem.Client;
    using FenbeVex.Core.SocialSystem;
    using SocialSystem.FacebookClient;
    using FenbeVex.Core.Social.Backend.acts;
    using Facebook.Unity;
    using Newtonsoft.Json;
    using Utilities;
    using System;
    using DressUp;

    public class FriendsAct : AbstractAct, IFriendsAct
    {
        public class FacebookProfileData
        {
            public string id;
            public string name;
            public FacebookPictureContainerData picture;
        }

        public class FacebookPictureContainerData
        {
            public FacebookPictureData data;
        }

        public class FacebookPictureData
        {
            public bool is_silhouette;
            public string url;
        }

        public class FacebookRootData
        {
            public IEnumerable<FacebookProfileData> data;
        }

        /// <summary>
        /// Backend response shape: one entry per friend who plays, which MergeFriends later indexes
        /// by socialNetworkUserId.
        /// </summary>
        public class BackendFriendsData
        {
            public IEnumerable<BackendProfileData> friends;
        }

        public class BackendProfileData
        {
            public string userId;
            public string socialNetwork;
            public string socialNetworkUserId;
            public int lastLogin;
            public FriendsItems dressUpItems;
            public int XPLevel;
        }

        private Client.ISocialSystemClient client;
        private IAuthModel authModel;

        /// <summary>
        /// Kept so MergeFriends can parse its Result after the backend call has finished.
        /// </summary>
        private IFacebookAct facebookGetFriendsAct;
        private IFacebookAct facebookGetInvitableFriendsAct;
        /// <summary>
        /// Set only after the backend call succeeds, just before the merge reads it.
        /// </summary>
        private IBackendAct backendGetFriendsAct;

        private IFacebookClient facebookClient;

        public IList<SocialSystemProfile> Friends { get; private set; }
        public IList<SocialSystemProfile> InvitableFriends { get; private set; }

        public FriendsAct(ISocialSystemClient client, IFacebookClient facebookClient, IAuthModel authModel) : base(null)
        {
            this.client = client;
            this.authModel = authModel;
            this.facebookClient = facebookClient;
        }

        protected override void Start()
        {
            base.Start();

            facebookGetFriendsAct = facebookClient.MakeRequest(new GetFriendsFacebookRequest());
            // With FacebookClient, the act is already running when this handler is attached.
            facebookGetFriendsAct.TriggerOnComplete<FacebookAct>(OnFacebookGetFriendsComplete);
        }

        private void OnFacebookGetFriendsComplete(FacebookAct act)
        {
            if (!act.Success)
            {
                SetComplete(false, act.ErrorMessage);
                return;
            }

            // The token is read from the auth model's backend settings at this point, once the
            // Facebook step has succeeded.
            FriendsBackendRequest backendReq = new FriendsBackendRequest(authModel.BackendServiceSettings.FacebookAccessToken);

            client.MakeRequest(backendReq).TriggerOnComplete<IBackendAct>(OnBackendGetFriendsComplete);
        }

        private void OnBackendGetFriendsComplete(IBackendAct act)
        {
            if (!act.Success)
            {
                SetComplete(false, act.ErrorMessage);
                return;
            }


            // The act is stored before MergeFriends, which reads its response data.
            backendGetFriendsAct = act;
            MergeFriends();
            SetComplete(true);
        }

        void MergeFriends()
        {
            Friends = new List<SocialSystemProfile>();

            // Indexes backend friends by their social network id. A duplicate id keeps the last
            // entry, so two entries for id 42 leave only the second.
            Dictionary<string, BackendProfileData> usersWhoPlayTheGame = new Dictionary<string, BackendProfileData>();
            BackendFriendsData backendFriendsData = this.backendGetFriendsAct.GetResponseData<BackendFriendsData>();
            foreach (BackendProfileData backendProfileData in backendFriendsData.friends)
            {
                if (usersWhoPlayTheGame.ContainsKey(backendProfileData.socialNetworkUserId))
                {
                    usersWhoPlayTheGame[backendProfileData.socialNetworkUserId] = backendProfileData;
                }
                else
                {
                    usersWhoPlayTheGame.Add(backendProfileData.socialNetworkUserId, backendProfileData);
                }
            }

            IEnumerable<FacebookProfileData> socialProfileDatasResult = GetFacebookProfileDatas(this.facebookGetFriendsAct.Result);

            foreach (FacebookProfileData profile in socialProfileDatasResult)
            {
                // Null entries in the Facebook array are skipped.
                if (profile == null)
                {
                    continue;
                }

                // Only Facebook friends found in the backend index are kept. With Facebook ids 1,
                // 2 and 3 and backend ids 2 and 5, Friends gets a single profile, for id 2, and
                // the list follows Facebook's order.
                if (usersWhoPlayTheGame.ContainsKey(profile.id))
                {
                    // Name and picture come from Facebook, while items, user id, last login and
                    // level come from the matching backend entry.
                    Friends.Add(new SocialSystemProfile()
                    {
                        FacebookId = profile.id,
                        Name = profile.name,
                        PictureUrl = profile.picture.data.url,
                        CharacterItems = usersWhoPlayTheGame[profile.id].dressUpItems,
                        UserId = usersWhoPlayTheGame[profile.id].userId,
                        LastOnlineAtTime = usersWhoPlayTheGame[profile.id].lastLogin,
                        Level = usersWhoPlayTheGame[profile.id].XPLevel
                    });
                }
            }

            // InvitableFriends is set only here, so it is always an empty list after a merge.
            InvitableFriends = new List<SocialSystemProfile>();
        }

        IEnumerable<FacebookProfileData> GetFacebookProfileDatas(IGraphResult result)
        {
            FacebookRootData data = JsonConvert.DeserializeObject<FacebookRootData>(result.RawResult);
            // Returns the data array of the parsed Facebook root, in the order Facebook sent it.
            return data.data;
        }

        string RemoveSpecialCharacters(string source)
        {
            return System.Text.RegularExpressions.Regex.Replace(source, "[^a-zA-Z0-9_.]+", " ");
        }
    }
}
