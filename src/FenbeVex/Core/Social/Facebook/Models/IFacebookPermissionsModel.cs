/*
 * Declares a model of granted and declined permissions as flags. It can refresh them through an
 * act, request more, and check either set.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Facebook.Acts;
using FenbeVex.Core.Social.Facebook.Components.Permissions;

namespace FenbeVex.Core.Social.Facebook.Models
{
   public interface IFacebookPermissionsModel
   {
      FacebookPermissions GrantedPermissions { get; }
      FacebookPermissions DeclinedPermissions { get; }

      IAct UdatePermissions();
      IRequestPermissionsFacebookAct RequestAdditionalPermissions(FacebookPermissions permissions);
      /// <summary>
      /// Takes a flags value, so one call can test several permissions combined with OR.
      /// </summary>
      bool HasGrantedPermissions(FacebookPermissions permissions);
      bool HasDeclinedPermissions(FacebookPermissions permissions);
   }
}
