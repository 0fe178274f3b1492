/*
 * Declares a permission request act that reports requested and approved permissions as
 * FacebookPermissions flags, so the two can be compared bitwise.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Core.Social.Facebook.Components.Permissions;

namespace FenbeVex.Core.Social.Facebook.Acts
{
   public interface IRequestPermissionsFacebookAct : IAct, IUninitable
   {
      FacebookPermissions RequestedPermissions { get; }
      FacebookPermissions ApprovedPermissions { get; }
   }
}
