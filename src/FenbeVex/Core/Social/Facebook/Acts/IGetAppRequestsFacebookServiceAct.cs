/*
 * Exposes the incoming app requests of the act as a method that returns a list.
 */
using FenbeVex.Core.Social.Facebook.Components.Requests;
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Facebook.Acts
{
   public interface IGetAppRequestsFacebookServiceAct
   {
      List<IncomingFacebookAppRequestVO> Requests();
   }
}
