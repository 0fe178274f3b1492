/*
 * Declares an act that collects several user profiles into a list and has an OnProgress event. Its
 * members match the service-level variant.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Core.Social.Facebook.Components.UserProfiles;
using System;
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Facebook.Acts
{
   public interface IGetUsersProfilesFacebookAct : IAct, IUninitable
   {
      event Action OnProgress;
      List<IFacebookUserProfile> Profiles { get; }
   }
}
