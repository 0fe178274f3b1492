/*
 * Renders one message-center entry as a list-view row, driven by the entry's view model. SetData
 * is the list's entry point: it unwraps the list data and passes the view model to UpdatePanels.
 * UpdatePanels switches the reward, OK-button and invitation-progress panels on or off from the
 * model's flags, then fills the rewards and friend avatars and builds the title with highlighted
 * parts. The collect event adds its handlers straight to the OK button, so ResetItem, which also
 * runs on destroy, removes every handler.
 */
using System;
using FenbeVex.Game.CommonUI;
using FenbeVex.Controls.ListView;
using FenbeVex.Core.SocialSystem;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

namespace Hollywood.Views.SocialSystem
{
	public class MessageCenterItem : MZListViewItem<MessageCenterListData>
	{
		[SerializeField]
		private ExtendedButton okButton;

		[SerializeField]
		private StandardText titleText;

		[SerializeField]
		private Transform friendImagePanel;

		[SerializeField]
		private FriendAvatarSmallView friendImagePrefab;

		[SerializeField]
		private Rewards.RewardsWidget rewardsPanel;

		[SerializeField]
		private Color highlightColor;

		[SerializeField]
		private RectTransform InvitationRewardsPanel;

		[SerializeField]
		private Slider InvitationRewardSlider;

		[SerializeField]
		private StandardText InvitationRewardAmount;

		/// <summary>
		/// Handlers are added directly to the button's onClick, so RemoveAllListeners in ResetItem
		/// removes these along with any others on the button.
		/// </summary>
		public event UnityAction OnCollectClicked
		{
			add { okButton.onClick.AddListener(value); }
			remove { okButton.onClick.RemoveListener(value); }
		}

		private void OnDestroy()
		{
			ResetItem();
		}

		public override void ResetItem()
		{
			okButton.onClick.RemoveAllListeners();
		}

		public override void SetData(MessageCenterListData data)
		{
			UpdatePanels(data.MessageCenterItemViewModel);
		}

		private void UpdatePanels(MessageCenterItemViewModel viewModel)
		{
			// Old avatars are removed first, so calling SetData again does not stack avatars from
			// earlier data.
			friendImagePanel.RemoveChildren();

			rewardsPanel.gameObject.SetActive(viewModel.RewardsPanelActive);
			okButton.gameObject.SetActive(viewModel.OkButtonActive);
			InvitationRewardsPanel.gameObject.SetActive(viewModel.InvitationRewardsActive);

			if (viewModel.RewardsPanelActive)
			{
				AddIRewards(viewModel);
			}

			if (viewModel.InvitationRewardsActive)
			{
				SetupInvitationRewardsSlider(viewModel);
			}

			titleText.gameObject.SetActive(!string.IsNullOrEmpty(viewModel.Title));
			titleText.TextKey = viewModel.Title;

			// Showing the entry clears the new flag on the view model object itself, not on a copy
			// held by this row.
			viewModel.IsNew = false;

			if (viewModel.FriendProfiles != null)
			{
				friendImagePanel.gameObject.SetActive(true);
				foreach (SocialSystemProfile friendProfile in viewModel.FriendProfiles)
				{
					AddFriendImage(friendProfile);
				}
			}
			else
			{
				// With null profiles the panel is hidden; an entry with profiles shows it again.
				friendImagePanel.gameObject.SetActive(false);
			}

			// Each non-empty string is wrapped in highlight markup wherever it appears in the
			// title, in list order. For example, "Ann sent a gift" with ["Ann"] gets its "Ann"
			// replaced by HighlightText's output. Empty strings are skipped because string.Replace
			// throws on an empty search value.
			if (viewModel.HighlightedStrings != null)
			{
				string title = viewModel.Title;
				foreach (string highlightedString in viewModel.HighlightedStrings)
				{
					if (!string.IsNullOrEmpty(highlightedString))
					{
						title = title.Replace(highlightedString,
							TextHighlightDataStorage.HighlightText(highlightedString, highlightColor));
					}
				}

				titleText.TextKey = title;
			}
		}

		private void AddFriendImage(SocialSystemProfile friendProfile)
		{
			if (friendProfile == null)
			{
				return;
			}

			FriendAvatarSmallView friendImage = Instantiate(friendImagePrefab, friendImagePanel);
			FriendAvatarSmallView friendImageView = friendImage.GetComponent<FriendAvatarSmallView>();
			friendImageView.Image.Load(friendProfile.PictureUrl);
		}

		/// <summary>
		/// Old reward entries are cleared first; null Transactions leaves the panel visible but
		/// empty.
		/// </summary>
		private void AddIRewards(MessageCenterItemViewModel viewModel)
		{
			rewardsPanel.transform.RemoveChildren();

			if (viewModel.Transactions == null)
			{
				return;
			}

			foreach (var reward in viewModel.Transactions)
			{
				rewardsPanel.AddReward(reward.Value, reward.resource, null, string.Empty, false);
			}
		}

		private void SetupInvitationRewardsSlider(MessageCenterItemViewModel viewModel)
		{
			// maxValue is set before value because Unity's Slider clamps value to the current
			// range. For example, 3 of 5 installs gives maxValue 5, value 3 and the label "3/5".
			InvitationRewardSlider.maxValue = viewModel.MaxInstallsCount;
			InvitationRewardSlider.value = viewModel.InstallsCount;
			InvitationRewardAmount.text = String.Format("{0}/{1}", viewModel.InstallsCount, viewModel.MaxInstallsCount);
		}

		/// <summary>
		/// Plays the reward panel's collection animation; the row itself never calls this.
		/// </summary>
		public void AnimateRewardOnCollection()
		{
			rewardsPanel.AnimateResourceReward();
		}
	}
}
