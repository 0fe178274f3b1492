/*
 * Holds the display data for one message-center entry and lets subclasses decide how it is
 * collected. Views read the public fields, and subclasses supply the collect command and switch
 * panels on by overriding the flags. By default every flag is false and there is no go-there
 * command.
 */
using FenbeVex.Core.SocialSystem;
using FenbeVex.Core.SocialSystem.Messages;
using FenbeVex.IoC.Commands;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;

namespace Hollywood.Views.SocialSystem
{
	public abstract class MessageCenterItemViewModel
	{
		public string Title;
		public bool IsNew;
		public SocialSystemMessage[] Messages;
		public GameResourceTransaction[] Transactions;
		public SocialSystemProfile[] FriendProfiles;
		public string[] HighlightedStrings;
		/// <summary>
		/// The view model gives the invitation slider its value (InstallsCount) and maximum
		/// (MaxInstallsCount).
		/// </summary>
		public uint InstallsCount;
		public uint MaxInstallsCount;

		/// <summary>
		/// Views execute the returned command only when it is not null.
		/// </summary>
		public abstract Command ApplyCollectMessageCommand();

		public virtual Command ApplyGoThereCommand()
		{
			return null;
		}

		public virtual bool RewardsPanelActive => false;
		public virtual bool GoThereButtonActive => false;
		public virtual bool OkButtonActive => false;
		public virtual bool InvitationRewardsActive => false;
	}
}
