/*
 * Immutable user profile built in one step from an id, first, last and full name, and a picture.
 * Values are stored as given with no checks, so any may be null.
 */
namespace FenbeVex.Core.Social.Facebook.Components.UserProfiles
{
    public class FacebookUserProfileVO : IFacebookUserProfile
    {
        public string UserId { get; private set; }

        public string FirstName { get; private set; }

        public string LastName { get; private set; }

        public string Name { get; private set; }

        public IFacebookUserPicture Picture { get; private set; }

        public FacebookUserProfileVO (string userId, string firstName, string lastName, string name, IFacebookUserPicture picture) {
            UserId = userId;
            FirstName = firstName;
            LastName = lastName;
            Name = name;
            Picture = picture;
        }
    }
}
