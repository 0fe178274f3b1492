/*
 * Exposes the list of sent app request records produced by the send act.
 */
using FenbeVex.Core.Social.Facebook.Components.Requests;
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Facebook.Acts
{
   public interface ISendFacebookAppRequestsFacebookServiceAct
   {
      List<SentFacebookAppRequestVO> SentRequests { get; }
   }
}
