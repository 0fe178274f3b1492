/*
 * Marks a backend act as the login act, adding no members.
 */
using FenbeVex.Core.Social.Backend.acts;

namespace FenbeVex.Core.Social.Impl.Auth.Acts
{
    public interface IBackendLoginAct : IBackendAct
    {
    }
}
