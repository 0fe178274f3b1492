/*
 * Runs a friend invite as an act. It opens the Facebook app-request dialog for the given aliases,
 * limited to friends who don't use the app, then sends the non-empty recipient ids to the backend
 * invite endpoint and completes with that request's outcome. A null result, an error, a cancel or
 * an empty selection each complete the act as unsuccessful, passing a cancelled flag where one
 * applies.
 */
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.SocialSystem.Client;
using Facebook.Unity;
using System.Collections.Generic;
using FenbeVex.Core.Social.Backend.acts;

namespace FenbeVex.Core.SocialSystem.Invite
{
	public class InviteFriendsAct : AbstractAct
	{
		private readonly ISocialSystemClient client;
		private readonly string[] facebookAliases;


		public InviteFriendsAct(string[] facebookAliases, ISocialSystemClient client)
		: base(null)
		{
			this.client = client;
			this.facebookAliases = facebookAliases;

		}

		protected override void Start()
		{
			base.Start();
			var message = "Let's play 'Desperate Housewives: The Game' together!";
			FB.AppRequest(message, facebookAliases, new List<object> { "app_non_users" }, null, null, null, "Select Friends", OnFacebookComplete);
		}

		private void OnFacebookComplete(IAppRequestResult result)
		{
			if (result == null)
			{
				SetComplete(false, "Result is null");
				return;
			}
			if (result.Error != null)
			{
				SetComplete(false, result.RawResult, result.Cancelled);
				return;
			}
			if (result.Cancelled)
			{
				SetComplete(false, "Invitation was Cancelled.", result.Cancelled);
				return;
			}

			if (result.To == null)
			{
				// A null recipient list is reported with the cancelled flag set, the same as an
				// empty selection.
				SetComplete(false, "No Invitation recipient selected.", true);
				return;
			}

			List<string> recipientIds = new List<string>();

			// Empty ids are skipped, so a selection made only of empty ids fails below as
			// cancelled.
			foreach (string recipientId in result.To)
			{
				if (!string.IsNullOrEmpty(recipientId))
				{
					recipientIds.Add(recipientId);
				}
			}

			string[] uids = recipientIds.ToArray();
			if (uids.Length <= 0)
			{
				SetComplete(false, "No Invitation recipient selected.", true);
				return;
			}

			var backendRequest = new InviteFriendsBackendRequest(uids);
			var backendAct = client.MakeRequest(backendRequest);
			backendAct.TriggerOnComplete<IBackendAct>(OnBackendComplete);
		}
		private void OnBackendComplete(IBackendAct act)
		{
			// An act that was uninited completes as a failure without forwarding its error
			// message.
			if (act.Uninited)
			{
				SetComplete(false, "Act in progress was uninited");
				return;
			}
			if (!act.Success)
			{
				SetComplete(false, act.ErrorMessage, act.Cancelled);
				return;
			}
			SetComplete(true);
		}
	}
}
