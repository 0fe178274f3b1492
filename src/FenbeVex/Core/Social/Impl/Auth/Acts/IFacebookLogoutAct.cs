/*
 * A logout act whose Perform returns a further act.
 */
using FenbeVex.Core.Social.Common.Acts;

namespace FenbeVex.Core.Social.Impl.Auth.Acts
{
    public interface IFacebookLogoutAct : IAct
    {
        IAct Perform();
    }
}
