/*
 * Declares a delayed auth model that starts login with an initial permission request and starts
 * logout, each returning an act to observe, and raises OnLoginFailed when login fails.
 */
using System;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Models;
using FenbeVex.Core.Social.Facebook.Components.Permissions;
using FenbeVex.Core.Social.Impl.Auth.Acts;
using UnityEngine.Events;

namespace FenbeVex.Core.Social.Impl.Auth
{
       public interface IAuthModel: IDelayedModel
    {
        event Action OnLoginFailed;

        bool IsLoggedIn { get; }

        ILoginAct Login(FacebookPermissions initialRequestedPermissions);

        ILogoutAct Logout();

        IBackendServiceSettings BackendServiceSettings { get; }

        /// <summary>
        /// Fully qualified because no using directive here imports the SocialSystem namespace.
        /// </summary>
        FenbeVex.Core.SocialSystem.ISocialSystemPersistentModel PersistentModel { get; set; }
    }
}
