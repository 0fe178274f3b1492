/*
 * Fills a tooltip with a translated header and description, an optional resource name and icon
 * panel, and an optional list of folded rewards. Each section is switched on or off by whether its
 * input is null, and InitStart runs once everything is set.
 */
using System;
using System.Collections.Generic;
using Hollywood.Configs;
using Hollywood.Views.Relationship.RelationshipTab;
using Hollywood.Views.Rewards;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Button = FenbeVex.UI.ExtendedButton;

namespace Hollywood.Views.UI
{
	public class TooltipView : AbstractTooltipView
	{
		[Header("Texts")]
		[SerializeField] private StandardText headerText;
		[SerializeField] private StandardText descriptionText;
		[SerializeField] private StandardText closeInfoText;

		[Header("Explaining Resource")]
		[SerializeField] private GameObject resourcePanel;
		[SerializeField] private StandardText resourceNameText;
		[SerializeField] private Image resourceImage;

		[Header("Rewards")]
		[SerializeField] RelationshipRewardsView rewardsPanel;

		public void SetData(string header, string description, string resourceName, Sprite resourceSprite, IEnumerable<RewardWidgetData> rewards = null)
		{
			headerText.text = header.Translate();
			// Visibility depends only on null, so an empty string still leaves the text object
			// visible. The text is assigned before that check either way.
			headerText.gameObject.SetActive(header != null);

			descriptionText.text = description.Translate();
			descriptionText.gameObject.SetActive(description != null);

			resourceNameText.text = resourceName.Translate();
			resourceImage.sprite = resourceSprite;
			// The resource panel needs both a sprite and a name; if either is missing the panel is
			// hidden.
			resourcePanel.gameObject.SetActive(resourceSprite != null && resourceName != null);

			// Rewards are merged with FoldRewards before being passed on, and a null list is
			// passed through as null. The panel shows only when at least one reward is given.
			rewardsPanel.SetData(rewards == null ? null : rewards.FoldRewards());
			rewardsPanel.gameObject.SetActive(rewards != null && rewards.Count() > 0);

			InitStart();
		}

	}
}
