/*
 * Declares two login act contracts, both uninitialisable acts: one exposes the Facebook access
 * token, user id and granted permissions, and the other reports login status on Facebook and on
 * the backend separately.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Core.Social.Facebook.Components.Permissions;

namespace FenbeVex.Core.Social.Impl.Auth.Acts
{
    public interface IFacebookLoginAct: IAct, IUninitable
    {
        FacebookPermissions GrantedPermissions { get; }
        string FacebookAccessToken { get; }
        string UserId { get; }
    }
    public interface ILoginAct: IAct, IUninitable
    {
        bool LoggedinOnFacebook { get; }
        bool LoggedinOnBackend { get; }
        FacebookPermissions GrantedPermissions { get; }
    }
}
