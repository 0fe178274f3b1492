/*
 * Runs a Facebook login through the Unity SDK and completes with the session's token, user ID and
 * granted permissions. Start first initializes the SDK if needed; login then starts either
 * directly or from the SDK's init callback. PerformLogin reuses an existing session only when its
 * token already holds every expected permission, and otherwise asks the SDK to log in. The SDK
 * answers in AuthCallback, which fails, cancels or checks permissions again.
 * SetFbDataAndSuccessfulComplete copies the token data into the public properties and then
 * completes the act.
 */
using System.Collections.Generic;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Facebook.Components.Permissions;
using FenbeVex.Core.Social.Facebook.Settings;
using UnityEngine;

namespace FenbeVex.Core.Social.Impl.Auth.Acts
{
    public class FacebookLoginAct : AbstractAct, IFacebookLoginAct
    {
        protected FacebookPermissions RequestedPermissions;
        protected IFacebookServiceSettings FacebookServiceSettings;
        /// <summary>
        /// Every login request asks for all three of these. The later checks only require
        /// ExpectedPermissions, so public_profile is asked for but never verified.
        /// </summary>
        public static readonly string[] AllPermissions = new string[] {"public_profile", "user_friends", "email" };
        public static readonly string[] ExpectedPermissions = new string[] {"user_friends", "email" };

        public FacebookLoginAct(IFacebookServiceSettings facebookServiceSettings, FacebookPermissions requestedPermissions)
        {
            RequestedPermissions = requestedPermissions;
            FacebookServiceSettings = facebookServiceSettings;
        }
        
        public FacebookPermissions GrantedPermissions { get; protected set; }
        public string FacebookAccessToken { get; protected set; }
        public string UserId { get; protected set; }
        
        protected override void Start()
        {
            base.Start();
            
            // init fb sdk if not sure.
            if (false == global::Facebook.Unity.FB.IsInitialized)
            {
                Debug.Log($"[{GetType().Name}] Initializing facebook!");
                global::Facebook.Unity.FB.Init(FacebookServiceSettings.ApplicationId, null, true, true, true, false, true, null, "en_US", OnHideUnityHandler, OnInitHandler);
            }
            else
            {
                global::Facebook.Unity.FB.ActivateApp();
            
                // fb sdk has been initialized, try to login now.
                PerformLogin();
            }
        }

        /// <summary>
        /// The SDK calls this after FB.Init. If the SDK still reports it is not initialized, the
        /// act fails here and no login is attempted.
        /// </summary>
        private void OnInitHandler()
        {
            if (global::Facebook.Unity.FB.IsInitialized)
            {
                Debug.Log($"[{GetType().Name}] Success to Initialize the Facebook SDK");
                global::Facebook.Unity.FB.ActivateApp();
                
                // fb sdk has been initialized, try to login now.
                PerformLogin();
            }
            else
            {
                SetComplete(false, "Failed to Initialize the Facebook SDK");
            }
        }
        
        /// <summary>
        /// Only logs whether the game view was hidden or shown. The login state is not changed.
        /// </summary>
        private void OnHideUnityHandler(bool isGameShown)
        {
            if (!isGameShown)
            {
                Debug.Log($"[{GetType().Name}] Unity on hide");
            }
            else
            {
                Debug.Log($"[{GetType().Name}] Unity on show");
            }   
        }
        
        /// <summary>
        /// A session is reused only when its token holds every expected permission. The first
        /// missing permission triggers a fresh login request for AllPermissions, whose result
        /// arrives in AuthCallback. With no session at all, login is requested straight away.
        /// </summary>
        private void PerformLogin()
        {
            if (global::Facebook.Unity.FB.IsLoggedIn)
            {
                var currGrantedPermissions = new HashSet<string>(global::Facebook.Unity.AccessToken.CurrentAccessToken.Permissions);
                foreach(var expected in ExpectedPermissions)
                {
                    if(!currGrantedPermissions.Contains(expected))
                    {
                        Debug.Log($"[{GetType().Name}] Error: Missed permission {expected}");
                        global::Facebook.Unity.FB.LogInWithReadPermissions(AllPermissions, AuthCallback);
                        return;//if you missed the permissions, just call it again with new expected ones.
                    }
                }
                
                SetFbDataAndSuccessfulComplete();
            }
            else
            {
                global::Facebook.Unity.FB.LogInWithReadPermissions(AllPermissions, AuthCallback);
            }
        }

        private void AuthCallback(global::Facebook.Unity.ILoginResult result)
        {
            // the UI might have navigated away while performing
            if (Uninited)
            {
                SetComplete(false, "Login was disposed while performing");
                return;
            }
            
            if (result == null)
            {
                SetComplete(false, "No result from FB login attempt");
                return;
            }

            // A cancelled login also logs out any session the SDK holds. The cancelled flag is
            // passed on so callers can tell a cancel apart from an error.
            if (result.Cancelled)
            {
                if (global::Facebook.Unity.FB.IsLoggedIn)
                {
                    global::Facebook.Unity.FB.LogOut();
                }
                SetComplete(false, "User cancelled login", result.Cancelled);
            }
            else if (result.Error != null)
            {
                SetComplete(false, result.Error);
            }
            else
            {
                var grantedPermissions = new HashSet<string>(global::Facebook.Unity.AccessToken.CurrentAccessToken.Permissions);
                // If the granted set still lacks an expected permission, control goes back to
                // PerformLogin. That method now sees a session and asks again for AllPermissions.
                foreach(var expected in ExpectedPermissions)
                {
                    if(!grantedPermissions.Contains(expected))
                    {
                        Debug.Log($"[{GetType().Name}] Error: Missed permission {expected}");
                        PerformLogin();
                        return;//if you missed the permissions, just call it again with new expected ones.
                    }
                }
                
                SetFbDataAndSuccessfulComplete();
            }
        }

        /// <summary>
        /// The properties are filled from the SDK's current token before SetComplete, so a
        /// completion handler such as LoginAct's already finds them set.
        /// </summary>
        private void SetFbDataAndSuccessfulComplete()
        {
            var accessToken = global::Facebook.Unity.AccessToken.CurrentAccessToken;

            FacebookAccessToken = accessToken.TokenString;
            UserId = accessToken.UserId;
            Debug.Log($"[{GetType().Name}] UserId:{accessToken.UserId}");
            GrantedPermissions = FacebookPermissions.None.SetAsStringList(accessToken.Permissions);
            Debug.Log($"[{GetType().Name}] Granted Permissions:{GrantedPermissions}");
                        
            SetComplete();
        }
    }
}
