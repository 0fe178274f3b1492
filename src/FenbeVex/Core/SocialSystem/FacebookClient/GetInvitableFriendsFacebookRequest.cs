/*
 * Graph request for friends who can be invited, with id, name and a 128 by 128 picture, asking for
 * up to 999 entries.
 */
namespace FenbeVex.Core.SocialSystem.FacebookClient
{
    using Facebook.Unity;

    public class GetInvitableFriendsFacebookRequest : FacebookRequest
    {
        public override string Query
        {
            get
            {
                return @"/me/invitable_friends?fields=id,name,picture.width(128).height(128)&limit=999";
            }
        }
    }
}
