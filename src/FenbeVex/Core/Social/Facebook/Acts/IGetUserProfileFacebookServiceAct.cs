/*
 * Declares an act whose result is a single Facebook user profile value object.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Core.Social.Facebook.Components.UserProfiles;

namespace FenbeVex.Core.Social.Facebook.Acts
{
   public interface IGetUserProfileFacebookServiceAct : IAct, IUninitable
   {
      FacebookUserProfileVO UserProfile { get; }
   }
}
