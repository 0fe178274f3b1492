/*
 * An uninitialisable act carrying the Facebook SDK's IGraphResult from a Graph call.
 */
using Facebook.Unity;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;

namespace FenbeVex.Core.SocialSystem.FacebookClient
{
    public interface IFacebookAct : IAct, IUninitable
    {
        IGraphResult Result { get; }
    }
}
