/*
 * Fills one character card from RelationshipCharacterViewData: portrait, name, description, level,
 * progress bar and the rewards of the next level.
 */
using Hollywood.Configs;
using Hollywood.Models;
using Hollywood.Views.Rewards;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.Utilities;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship.RelationshipTab
{
	public class RelationshipCharacterView : UIView
	{
		[SerializeField]
		private Image characterImage;

		[SerializeField]
		private StandardText characterNameLabel;

		[SerializeField]
		private StandardText descriptionText;

		[SerializeField]
		private StandardText levelLabel;

		[SerializeField]
		private Slider levelSlider;

		[SerializeField]
		private StandardText experienceLabel;

		[SerializeField]
		private GameObject rewardsPanel;

		[SerializeField]
		private RelationshipRewardsView rewardsView;

		[SerializeField]
		private StandardText nextLevelText;

		private RelationshipCharacterViewData data;

		public void SetData(RelationshipCharacterViewData data)
		{
			var config = data.Config;
			this.characterImage.sprite = InjectableExtensions.Resolve<IResourceManager>().LoadSpriteFromAtlas(config.characterRelationshipSpritePath);

			this.characterNameLabel.text = data.characterName;
			this.descriptionText.text = data.characterDescription;
			var nextLevelHasRewards = data.nextLevelRewards.Any();
			// The rewards panel shows only below the level cap and only when the next level lists
			// at least one reward.
			var showReward = !data.IsLevelCapReached && nextLevelHasRewards;
			this.rewardsPanel.SetActive(showReward);

			// At the cap, localization keys replace the numbers, the slider is set to full, and
			// the method returns before the rewards view is filled.
			if (data.IsLevelCapReached)
			{
				this.levelLabel.TextKey = "resources.cap_max";
				this.experienceLabel.TextKey = "resources.cap_more_comming_soon";
				this.levelSlider.value = this.levelSlider.maxValue;
				return;
			}

			this.levelLabel.text = data.Level.ToString();
			// Progress is a fraction, so 30 of 120 sets 0.25, which fills a quarter of the bar
			// when the slider range is 0 to 1; the label below then reads "30 / 120".
			this.levelSlider.value = (float)data.CurrentProgress / (float)data.NextLevelProgress;
			this.experienceLabel.text = string.Format("{0} / {1}", data.CurrentProgress, data.NextLevelProgress);
			// nextLevelText may be left unassigned, in which case it is skipped.
			if (this.nextLevelText != null)
			{
				this.nextLevelText.text = "NEXT LEVEL UNLOCKS:";
			}
			this.rewardsView.SetData(data.nextLevelRewards.FoldRewards());
		}
	}

}
