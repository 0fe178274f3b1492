/*
 * Tracks whether the user is logged in and starts login and logout acts on request. Login and
 * Logout each uninit any act still running before they create and perform a new one, so at most
 * one of the two acts is alive at a time. Completion handlers update IsLoggedIn, and OnLoginFailed
 * is raised when a login fails without being cancelled.
 */
using System;
using FenbeVex.Core.Network;
using FenbeVex.Core.Social.Backend.settings;
using FenbeVex.Core.Social.Common.Acts;
using FenbeVex.Core.Social.Common.Models;
using FenbeVex.Core.Social.Common.Tickets;
using FenbeVex.Core.Social.Facebook.Components.Permissions;
using FenbeVex.Core.Social.Facebook.Settings;
using FenbeVex.Core.Social.Impl.Auth.Acts;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Utilities;

namespace FenbeVex.Core.Social.Impl.Auth
{
	/// <summary>
	/// T needs a parameterless constructor because each login creates its own transport with new
	/// T().
	/// </summary>
	public class AuthModel<T> : AbstractDelayedModel, IAuthModel where T:ITransport, new()
	{
		protected IUpdatableBackendServiceSettings backendServiceSettings;
		protected IFacebookServiceSettings facebookServiceSettings;

		protected ILoginAct LoginAct;
		protected ILogoutAct LogoutAct;
		protected ITicketsProvider TicketProvider;

		public AuthModel(IUpdatableBackendServiceSettings backendServiceSettings, IFacebookServiceSettings facebookServiceSettings, ITicketsProvider ticketProvider = null)
		{
			this.backendServiceSettings = backendServiceSettings;
			this.facebookServiceSettings = facebookServiceSettings;
			this.TicketProvider = ticketProvider;
		}

		public IBackendServiceSettings BackendServiceSettings { get { return backendServiceSettings; } }

		public bool IsLoggedIn { get; protected set; }

		public event Action OnLoginFailed;

		/// <summary>
		/// Must be set before Login is called, because LoginAct reads LinkedUserID from it.
		/// </summary>
		public ISocialSystemPersistentModel PersistentModel { get; set; }

		public override void Uninit()
		{
			IsLoggedIn = false;
			TicketProvider = null;
			backendServiceSettings = null;
			facebookServiceSettings = null;
			UninitLoginAct();
			UninitLogoutAct();

			base.Uninit();
		}

		public ILoginAct Login(FacebookPermissions initialRequestedPermissions)
		{
			UninitLoginAct();

			UninitLogoutAct();

			// The act is performed before it is stored in LoginAct, so it finishes its Start
			// before the field refers to it.
			var act = new LoginAct(initialRequestedPermissions, backendServiceSettings, facebookServiceSettings, new T(), PersistentModel, TicketProvider);
			act.TriggerOnComplete<IAct>(OnLoginComplete);
			act.Perform();
			LoginAct = act;
			return LoginAct;
		}

		/// <summary>
		/// A success sets IsLoggedIn and a cancel clears it. Any other failure raises OnLoginFailed
		/// and leaves IsLoggedIn unchanged.
		/// </summary>
		private void OnLoginComplete(IAct act)
		{
			if (act.Success)
			{
				IsLoggedIn = true;
			}
			else if (act.Cancelled)
			{
				IsLoggedIn = false;
			}
			else
			{
				OnLoginFailed.Dispatch();
			}	
		}

		public ILogoutAct Logout()
		{
			UninitLoginAct();

			UninitLogoutAct();

			// Unlike Login, no ticket provider is passed here.
			var act = new LogoutAct(backendServiceSettings);
			act.TriggerOnComplete<IAct>(OnLogoutComplete);
			act.Perform();
			LogoutAct = act;
			return LogoutAct;
		}

		/// <summary>
		/// A failed logout leaves IsLoggedIn as it was.
		/// </summary>
		private void OnLogoutComplete(IAct act)
		{
			if (act.Success)
			{
				IsLoggedIn = false;
			}
		}

		private void UninitLoginAct()
		{
			if (LoginAct == null)
			{
				return;
			}
			LoginAct.Uninit();
			LoginAct = null;
		}

		private void UninitLogoutAct()
		{
			if (LogoutAct == null)
			{
				return;
			}
			LogoutAct.Uninit();
			LogoutAct = null;
		}

	}
}
