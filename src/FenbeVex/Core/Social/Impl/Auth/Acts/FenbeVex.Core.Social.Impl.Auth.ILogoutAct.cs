/*
 * Declares an uninitialisable logout act that reports, through Loggedout, whether logout happened.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;

namespace FenbeVex.Core.Social.Impl.Auth.Acts
{
    public interface ILogoutAct : IAct, IUninitable
    {
        bool Loggedout { get; }
    }
}
