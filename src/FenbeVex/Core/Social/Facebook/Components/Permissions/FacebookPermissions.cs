/*
 * Permission bit flags that combine with OR; for example PublicProfile | Email gives 1 + 4 = 5.
 */
using System;

namespace FenbeVex.Core.Social.Facebook.Components.Permissions
{
   [Flags]
   public enum FacebookPermissions
   {
      None = 0,

      PublicProfile = (1 << 0),
      UserFriends = (1 << 1),
      Email = (1 << 2)
   }
}
