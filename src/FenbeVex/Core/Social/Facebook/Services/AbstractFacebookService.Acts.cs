/*
 * Declares the Facebook operations a concrete service must supply. Each operation returns an act
 * object instead of a direct result. They cover permission checks and requests, the player's
 * profile, friend and invitable-friend lists, and reading, deleting and sending app requests. They
 * also include opening a graph dialog. Profile calls take the picture width and height to ask for.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Facebook.Acts;
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Facebook.Services
{
    public abstract partial class AbstractFacebookService
    {
        public abstract IGetPermissionsFacebookServiceAct GetPermissions(string accessToken);
        public abstract IRequestPermissionsFacebookServiceAct RequestPermissions(List<string> permissions);
        public abstract IGetUserProfileFacebookServiceAct GetPlayerProfile(string accessToken, uint pictureWidth, uint pictureHeight);
        public abstract IGetUsersProfilesFacebookServiceAct GetFriends(string accessToken, uint pictureWidth, uint pictureHeight);
        public abstract IGetUsersProfilesFacebookServiceAct GetInvitableFriends(string accessToken, uint pictureWidth, uint pictureHeight);
        public abstract IGetAppRequestsFacebookServiceAct GetRequests(string accessToken);
        public abstract IDeleteRequestFacebookServiceAct DeleteRequest(string accessToken, string requestId);
        /// <summary>
        /// Only the access token and message are required; every other argument defaults to null or
        /// false.
        /// </summary>
        public abstract ISendFacebookAppRequestsFacebookServiceAct SendRequest(string accessToken, string message, string actionType = null,
            string objectId = null, string title = null, object data = null,
            List<string> uids = null, bool excludeUids = false, List<object> filters = null);
        /// <summary>
        /// Unlike the others, this returns a plain IAct and takes no access token.
        /// </summary>
        public abstract IAct showGraphDialog(string actionType, string objectType, string objectKey);
    }
}
