/*
 * Connects the game to a social backend. Login runs the auth model's login with the public-profile
 * permission and, on success, loads the player's friends and invitable friends, caching both for
 * GetFriends and GetInvitableFriends. Invites, dress-up items, XP level and messages go to the
 * backend through the injected client. Login failures from the auth model and forced logouts from
 * the client are re-raised through this class's own events, so listeners subscribe here instead of
 * to those sources.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Facebook.Components.Permissions;
using FenbeVex.Core.Social.Impl.Auth;
using FenbeVex.Core.Social.Impl.Auth.Acts;
using FenbeVex.Core.SocialSystem.Client;
using FenbeVex.Core.SocialSystem.Friends.Acts;
using FenbeVex.Core.SocialSystem.Invite;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using FenbeVex.Core.SocialSystem.FacebookClient;
using FenbeVex.Core.SocialSystem.Profiles;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.Core.SocialSystem.DressUp;

namespace FenbeVex.Core.SocialSystem
{
	public class SocialSystemDataSourceProvider : ISocialSystemDataSourceProvider
	{
		[Inject]
		private IAuthModel authModel;
		[Inject]
		private ISocialSystemClient client;
		[Inject]
		private IFacebookClient facebookClient;
		[Inject]
		private ISocialSystemPersistentModel persistentModel;

		private IList<SocialSystemProfile> friends;
		private IList<SocialSystemProfile> invitableFriends;

		public event Action OnLoginFailed;
		public event Action OnForceLogout;

		private void ForwardForceLogout()
		{
			// The handler is copied to a local before the null check, so an unsubscribe between
			// the check and the call cannot leave a null delegate to invoke.
			var handler = OnForceLogout;
			if (handler != null)
				handler();
		}

		private void ForwardLoginFailed()
		{
			var handler = OnLoginFailed;
			if (handler != null)
				handler();
		}

		public bool IsSocialSystemEnabled
		{
			get { return false; }
		}

		public bool IsDummySocialSystemEnabled
		{
			get { return false; }
		}

		public bool IsConnected
		{
			get { return true; }
		}

		public string OwnFacebookUserName
		{
			get { return authModel.BackendServiceSettings.FacebookUserName; }
		}

		public void Login(Action<IAct> onComplete)
		{
			// The login failure forwarder is kept subscribed once across logins.
			authModel.OnLoginFailed -= ForwardLoginFailed;
			authModel.OnLoginFailed += ForwardLoginFailed;
			authModel.PersistentModel = persistentModel;

			var loginAct = authModel.Login(FacebookPermissions.PublicProfile);

			loginAct.TriggerOnComplete<ILoginAct>((action) =>
			{
				// A failed login completes with the login act itself and skips friend loading. The
				// cached lists then keep what an earlier login stored, or null if none has
				// succeeded.
				if(!action.Success)
				{
					onComplete.Invoke(action);
					return;
				}

				// The force logout forwarder is kept subscribed once across requests.
				client.OnForceLogout -= ForwardForceLogout;
				client.OnForceLogout += ForwardForceLogout;
				var loadingFriendsAct = new FriendsAct(client, facebookClient, authModel);

				loadingFriendsAct.Perform().TriggerOnComplete<IFriendsAct>((act) =>
				{
					// The lists are cached before onComplete runs, so the callback can already
					// read them through GetFriends. Until a login loads friends, both getters
					// return null.
					friends = act.Friends;
					invitableFriends = act.InvitableFriends;
					onComplete.Invoke(act);
				});
			});
		}

		public void Logout(Action<IAct> onComplete)
		{
			// Logout completion goes straight to the caller, and the cached friend lists are not
			// cleared here.
			var logout = authModel.Logout();
			logout.TriggerOnComplete<IAct>(onComplete);
		}

		public void Invite(string[] ids, Action<IAct> onComplete)
		{
			// As in Login, the forwarder is removed and then re-added. Repeated calls therefore
			// leave one subscription, and one forced logout raises OnForceLogout once.
			client.OnForceLogout -= ForwardForceLogout;
			client.OnForceLogout += ForwardForceLogout;
			var act = new InviteFriendsAct(ids, client);
			act.TriggerOnComplete<IAct>(onComplete);
			act.Perform();
		}

		public void CheckPermissions(Action<IAct> onComplete)
		{
			var act = new CheckPermissionsAct();
			act.TriggerOnComplete<IAct>(onComplete);
			act.Perform();
		}

		public IList<SocialSystemProfile> GetFriends()
		{
			return friends;
		}

		public IList<SocialSystemProfile> GetInvitableFriends()
		{
			return invitableFriends;
		}

		public void SetDressUpItems(FriendsItems items, Action<IAct> onComplete = null)
		{
			client.OnForceLogout -= ForwardForceLogout;
			client.OnForceLogout += ForwardForceLogout;
			var act = client.MakeRequest(new SetDressUpItems(items.boughtItems, items.boughtColors, items.wornItems, items.wornColors));
			act.TriggerOnComplete<IAct>(onComplete);
		}

		public void SetXPLevel(int XPlevel)
		{
			client.OnForceLogout -= ForwardForceLogout;
			client.OnForceLogout += ForwardForceLogout;
			// The request is sent without a completion callback, so the caller gets no result for
			// it.
			client.MakeRequest(new SetXPLevel(XPlevel));
		}

		public void Send(SocialSystemMessage data, Action<IAct> onComplete)
		{
			client.OnForceLogout -= ForwardForceLogout;
			client.OnForceLogout += ForwardForceLogout;
			var act = client.MakeRequest(new SendBackendRequest(data));
			act.TriggerOnComplete<IAct>(onComplete);
		}
	}
}
