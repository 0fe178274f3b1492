/*
 * Graph request for the user's friends, with id, name and a 128 by 128 picture, asking for up to
 * 999 entries.
 */
namespace FenbeVex.Core.SocialSystem.FacebookClient
{
    using Facebook.Unity;

    public class GetFriendsFacebookRequest : FacebookRequest
    {
        public override string Query
        {
            get
            {
                return @"/me/friends?fields=id,name,picture.width(128).height(128)&limit=999";
            }
        }
    }
}
