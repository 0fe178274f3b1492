/*
 * An uninitialisable act whose result is two profile lists: current friends and friends who can be
 * invited.
 */
using System.Collections.Generic;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;

namespace FenbeVex.Core.SocialSystem.Friends.Acts
{
    public interface IFriendsAct : IAct, IUninitable
    {
        IList<SocialSystemProfile> Friends { get; }
        IList<SocialSystemProfile> InvitableFriends { get; }
    }
}
