/*
 * Logs the user out of Facebook through the SDK and completes without waiting for any callback. It
 * fails with a message if the SDK is not initialized or no user is logged in; otherwise it calls
 * FB.LogOut and succeeds.
 */
using FenbeVex.Core.Social.Common.Acts;
using UnityEngine;

namespace FenbeVex.Core.Social.Impl.Auth.Acts
{
    public class FacebookLogoutAct : AbstractAct, IFacebookLogoutAct
    {
        public FacebookLogoutAct() 
        {
        }
        
        protected override void Start()
        {
            base.Start();
            
            if (!global::Facebook.Unity.FB.IsInitialized)
            {
                Debug.LogError($"[{GetType().Name}] Facebook is not initialized!");
                SetComplete(false, "Facebook is not initialized!");
            }
            else if (!global::Facebook.Unity.FB.IsLoggedIn)
            {
                Debug.LogError($"[{GetType().Name}] User is not logged in!");
                SetComplete(false, "User is not logged in!");
            }
            else
            {
                global::Facebook.Unity.FB.LogOut();
                SetComplete();
            }
        }
    }
}
