/*
 * Describes a user profile by id, first, last and full name, plus a picture.
 */
namespace FenbeVex.Core.Social.Facebook.Components.UserProfiles
{
   public interface IFacebookUserProfile
   {
      string UserId { get; }
      string FirstName { get; }
      string LastName { get; }
      string Name { get; }
      IFacebookUserPicture Picture { get; }
   }
}
