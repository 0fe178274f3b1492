/*
 * Declares the Facebook service, which is also an IService with readiness. It holds the current
 * access token. It returns acts for reading and requesting permissions, fetching the player,
 * friend and invitable friend profiles, listing, deleting and sending app requests, and showing a
 * graph dialog.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Service;
using FenbeVex.Core.Social.Facebook.Acts;
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Facebook.Services
{
   public interface IFacebookService : IService
   {
      string AccessToken { get; }

      IGetPermissionsFacebookServiceAct GetPermissions(string accessToken);
      IRequestPermissionsFacebookServiceAct RequestPermissions(List<string> permissions);

      /// <summary>
      /// Picture width and height are unsigned, so negative sizes cannot be passed.
      /// </summary>
      IGetUserProfileFacebookServiceAct GetPlayerProfile(string accessToken, uint pictureWidth, uint pictureHeight);
      IGetUsersProfilesFacebookServiceAct GetFriends(string accessToken, uint pictureWidth, uint pictureHeight);
      IGetUsersProfilesFacebookServiceAct GetInvitableFriends(string accessToken, uint pictureWidth, uint pictureHeight);

      IGetAppRequestsFacebookServiceAct GetRequests(string accessToken);
      IDeleteRequestFacebookServiceAct DeleteRequest(string accessToken, string requestId);
      /// <summary>
      /// Only accessToken and message are required. The other arguments default to null, and
      /// excludeUids defaults to false.
      /// </summary>
      ISendFacebookAppRequestsFacebookServiceAct SendRequest(string accessToken, string message, string actionType = null,
         string objectId = null, string title = null, object data = null,
         List<string> uids = null, bool excludeUids = false, List<object> filters = null);

      IAct showGraphDialog(string actionType, string objectType, string objectKey);
   }
}
