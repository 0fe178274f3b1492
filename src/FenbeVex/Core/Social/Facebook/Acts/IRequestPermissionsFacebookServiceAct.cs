/*
 * Service-level permission request act; it reports granted permissions as a string list rather
 * than as flags.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Facebook.Acts
{
   public interface IRequestPermissionsFacebookServiceAct : IAct, IUninitable
   {
      List<string> GrantedPermissions { get; }
   }
}
