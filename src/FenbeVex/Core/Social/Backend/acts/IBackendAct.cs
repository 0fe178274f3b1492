/*
 * Declares a backend act that exposes its BackendResponse and a generic accessor for the response
 * data as T.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Core.Social.Backend.responses;

namespace FenbeVex.Core.Social.Backend.acts
{
   public interface IBackendAct : IAct, IUninitable
   {
      BackendResponse Response { get; }
      T GetResponseData<T>();
   }
}
