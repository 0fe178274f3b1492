/*
 * Declares a dynamic, uninitialisable model that holds the currently granted Facebook permissions
 * and asks for more through GetPermissions, which returns an act to track.
 */
using FenbeVex.Core.Social.Common.Models;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Core.Social.Facebook.Components.Permissions;
using FenbeVex.Core.Social.Impl.Permissions.Acts;
using UnityEngine;

namespace FenbeVex.Core.Social.Impl.Permissions
{
    public interface IPermissionsModel : IDynamicModel, IUninitable
    {
        FacebookPermissions GrantedPermissions { get; }

        IPermissionsAct GetPermissions(FacebookPermissions permissions);
    }
}
