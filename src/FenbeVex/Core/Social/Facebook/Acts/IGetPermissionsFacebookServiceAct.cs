/*
 * Declares an act whose results are two string lists: the permissions the user granted and the
 * ones declined.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Facebook.Acts
{
   public interface IGetPermissionsFacebookServiceAct : IAct, IUninitable
   {
      List<string> GrantedPermissions { get; }
      List<string> DeclinedPermissions { get; }
   }
}
