/*
 * Declares an uninitialisable act whose result is the set of Facebook permissions granted.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Core.Social.Facebook.Components.Permissions;

namespace FenbeVex.Core.Social.Impl.Permissions.Acts
{
    public interface IPermissionsAct: IAct, IUninitable
    {
        FacebookPermissions GrantedPermissions { get; }
    }
}
