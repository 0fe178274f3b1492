/*
 * Extends the Facebook service with Available and Connected flags, and a settable callback for
 * connection changes. It adds acts to connect, disconnect and show the app invite dialog.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Service;
using FenbeVex.Core.Social.Common.Utils;
using FenbeVex.Core.Social.Facebook.Acts;
using System;

namespace FenbeVex.Core.Social.Facebook.Services
{
   public interface IMobileFacebookService : IService, IFacebookService
   {
      bool Available { get; }
      bool Connected { get; }

      Action OnConnectedStateChanged { get; set; }

      IConnectToFacebookAct Connect();
      IAct Disconnect();
      IAct ShowFacebookAppInviteDialog();
   }
}
