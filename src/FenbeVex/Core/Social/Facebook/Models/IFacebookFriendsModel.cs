/*
 * Declares the Facebook friends model. It exposes readiness flags and lists for friends and
 * invitable friends, and whether the friends permission was granted or declined. It also has acts
 * that fetch either list or request the friends permission.
 */
using FenbeVex.Core.Social.Common.Models;
using FenbeVex.Core.Social.Facebook.Acts;
using FenbeVex.Core.Social.Facebook.Components.UserProfiles;
using System;
using System.Collections.Generic;

namespace FenbeVex.Core.Social.Facebook.Models
{
   public interface IFacebookFriendsModel
   {
      /// <summary>
      /// These are get-only Action properties, not events, so callers of this interface can read
      /// and invoke them but cannot assign them or attach with +=.
      /// </summary>
      Action OnFriendsPermissionChanged { get; }
      Action OnFriendsReady { get; }
      Action OnFriendsChanged { get; }
      Action OnInvitableFriendsChanged { get; }
      Action OnInvitableFriendsReady { get; }
      bool FriendsReady { get; }
      List<IFacebookUserProfile> InvitableFriends { get; }
      bool InvitableFriendsReady { get; }
      List<IFacebookUserProfile> Friends { get; }
      bool FriendsPermissionGranted { get; }
      bool FriendsPermissionDeclined { get; }

      IGetUsersProfilesFacebookAct GetFriends();
      IGetUsersProfilesFacebookAct GetInvitableFriends();
      IRequestPermissionsFacebookAct RequestFriendsPermission();
   }
}
