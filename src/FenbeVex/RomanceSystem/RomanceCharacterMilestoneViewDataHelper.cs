/*
 * Assembles milestone view data for one character from the romance model and localization. It
 * covers titles and descriptions for the current and next milestone, clamped point progress, gate
 * and info text, level-up rewards and minor milestone counts. The minor counts are differences
 * between milestone indices, measured from the current major milestone to the next one. The
 * injected fields must be filled, for example by container.Inject, before Get is called.
 */
using System.Collections.Generic;
using Hollywood.Views.Rewards;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;

namespace FenbeVex.RomanceSystem
{
	public class RomanceCharacterMilestoneViewDataHelper
	{
		[Inject]
		private IRomanceModel romanceModel;

		[Inject]
		private ILocalizationManager localization;

		[Inject]
		private ICharacterCollectionConfig characterCollectionConfig;

		[Inject]
		private IResourceManager resourceManager;
		
		public RomanceCharacterMilestoneViewDataHelper()
		{
		}
		
		public RomanceCharacterMilestoneViewData Get(string characterId)
		{
			RomanceCharacterData charData = romanceModel.GetCharacterData(characterId);
			var currentMilestoneConfig = romanceModel.GetMilestoneConfig(characterId, charData.milestoneLevel);
			var currentMajorMilestoneConfig  = romanceModel.GetMajorMilestone(characterId, charData.milestoneLevel);
			var nextMilestoneConfig = romanceModel.GetMilestoneConfig(characterId, charData.milestoneLevel + 1);
			var nextMajorMilestoneConfig  = romanceModel.GetMajorMilestone(characterId, charData.milestoneLevel + 1);
			var allMilestoneConfigs = romanceModel.GetMilestonesConfig(characterId);
			
			RomanceCharacterMilestoneViewData viewData = new RomanceCharacterMilestoneViewData();
			
			// When the current milestone is itself a major one, its minor title is left empty so
			// only the major title shows.
			var hasMajorMilestone = currentMilestoneConfig.majorMilestone != RomanceMajorMilestone.None;
			viewData.majorMilestoneTitle = localization[currentMajorMilestoneConfig.title];
			if (hasMajorMilestone) 
			{
				viewData.milestoneTitle = string.Empty;
			} 
			else
			{
				viewData.milestoneTitle = localization[currentMilestoneConfig.title];
				
				// The last milestone's title is prefixed with the ordinal of anniversaryCouner +
				// 1, so a counter of 0 gives the ordinal of 1.
				if (romanceModel.IsLastMilestone(currentMilestoneConfig, allMilestoneConfigs))
				{
					viewData.milestoneTitle = (charData.anniversaryCouner + 1).Ordinal() + " " + viewData.milestoneTitle;
				}
			}
			viewData.majorMilestoneDescription = localization[currentMajorMilestoneConfig.description];
			viewData.milestoneDescription = localization[currentMilestoneConfig.description];

			// Points are clamped to the requirement: needing 100 with 130 points gives 100 / 100.
			// With no requirement (0 or less), the max equals the current points, so progress
			// always reads as maxed.
			if (currentMilestoneConfig.pointsNeeded > 0)
			{
				viewData.milestonePoints = charData.milestonePoints >= currentMilestoneConfig.pointsNeeded ? currentMilestoneConfig.pointsNeeded : charData.milestonePoints;
				viewData.milestoneMaxPoints = currentMilestoneConfig.pointsNeeded;
			}
			else
			{
				viewData.milestonePoints = charData.milestonePoints;
				viewData.milestoneMaxPoints = viewData.milestonePoints;
			}
			
			// At the max, the text is MAX REACHED and the code checks whether another relationship
			// blocks progress. Otherwise the text reads like 40 / 100.
			var isMaxMilestoneReached = viewData.milestonePoints >= viewData.milestoneMaxPoints;
			if (isMaxMilestoneReached)
			{
				viewData.progressText = "MAX REACHED";
				viewData.infoDescription = GetInfoDescription(characterId);
			}
			else
			{
				viewData.progressText = string.Format("{0} / {1}", viewData.milestonePoints, viewData.milestoneMaxPoints);
			}
			
			viewData.gateDescription = GetGateDescription(characterId, currentMilestoneConfig);
				
			if (nextMilestoneConfig != null)
			{
				var hasNextMajorMilestone = nextMilestoneConfig.majorMilestone != RomanceMajorMilestone.None;
				viewData.nextLevelMajorMilestoneTitle = localization[nextMajorMilestoneConfig.title];
				if (hasNextMajorMilestone)
				{
					viewData.nextLevelMilestoneTitle = string.Empty;
				}
				else
				{
					viewData.nextLevelMilestoneTitle = localization[nextMilestoneConfig.title];
					if (romanceModel.IsLastMilestone(nextMilestoneConfig, allMilestoneConfigs))
					{
						viewData.nextLevelMilestoneTitle = (charData.anniversaryCouner + 1).Ordinal() + " " + viewData.nextLevelMilestoneTitle;
					}
				}
				viewData.nextLevelMajorMilestoneDescription = localization[nextMajorMilestoneConfig.description];
				viewData.nextLevelMilestoneDescription = localization[nextMilestoneConfig.description];
				// Points beyond the current requirement carry over, so 130 points against 100
				// needed shows 30 toward the next level.
				viewData.nextLevelMilestonePoints = charData.milestonePoints - currentMilestoneConfig.pointsNeeded;
				viewData.nextLevelMilestoneMaxPoints = nextMilestoneConfig.pointsNeeded;
			}
			
			viewData.isOnMilestoneGate = charData.milestoneState == RomanceMilestoneState.Gate;
			viewData.gatePercentage = currentMilestoneConfig.percentageGate;
			viewData.previousMilestonePoints = charData.previousMilestonePoints;
			viewData.levelRewards = GetLevelUpRewards(characterId);
			viewData.numberOfCompletedMinorMilestones = GetNumberOfCompletedMinorMilestones(characterId, currentMajorMilestoneConfig, currentMilestoneConfig );
			viewData.numberOfMinorMilestones = GetNumberOfMinorMilestones(characterId, currentMajorMilestoneConfig);

			// The info panel takes priority over the gate panel, and at most one of them is
			// enabled here.
			if (!string.IsNullOrEmpty(viewData.infoDescription))
			{
				viewData.infoPanelEnabled = true;
			}
			else if (viewData.isOnMilestoneGate)
			{
				viewData.gatePanelEnabled = true;
			}
			
			viewData.milestoneSprite = currentMajorMilestoneConfig.sprite;
			if (nextMajorMilestoneConfig != null)
			{
				viewData.nextMilestoneSprite = nextMajorMilestoneConfig.sprite;
			}

			return viewData;
		}
		
		/// <summary>
		/// A percentage gate takes priority over a dialog option gate. A gate of 0.75 becomes
		/// CeilToInt(75) = 75 in the text. With neither gate the result is empty.
		/// </summary>
		private string GetGateDescription(string characterId, RomanceCharacterMilestoneConfig milestoneConfig)
		{
			if (milestoneConfig.percentageGate > 0)
			{
				var percentage = UnityEngine.Mathf.CeilToInt(milestoneConfig.percentageGate * 100f);
				return string.Format("End a date with a %{0} Mood Meter.", percentage);
			}
			if (milestoneConfig.dialogOptionGate != RomanceDialogOption.None)
			{
				var character = characterCollectionConfig.GetCharacterConfig(characterId);
				return string.Format("{0} {1} at the end of the date.", milestoneConfig.dialogOptionGate, localization[character.characterName]);
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Returns a sentence naming the character who must be broken up with, or an empty string,
		/// which keeps the info panel off.
		/// </summary>
		private string GetInfoDescription(string characterId)
		{
			var breakUpCharId = romanceModel.GetOtherCharacterToBreakupToGetEngaged(characterId);
			if (breakUpCharId != null)
			{
				var character = characterCollectionConfig.GetCharacterConfig(breakUpCharId);
				return string.Format("You need to break up with {0} before you can progress this relationship.", localization[character.characterName]);
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Counts milestone indices from the current major milestone up to the next one: a major at
		/// 2 and the next major at 6 gives 4.
		/// </summary>
		private int GetNumberOfMinorMilestones(string characterId, RomanceCharacterMilestoneConfig majorMilestoneConfig)
		{
			var majorLevel = romanceModel.GetMilestoneLevel(characterId, majorMilestoneConfig);
			var nextMajorLevel = GetNextMajorLevel(characterId, majorLevel);
			var numberOfMinorMilestones = nextMajorLevel - majorLevel;
			return numberOfMinorMilestones;
		}
		
		/// <summary>
		/// Returns the index of the next major milestone after currentLevel. If there is none, it
		/// returns the milestone count, so the minor count runs to the last milestone.
		/// </summary>
		private int GetNextMajorLevel(string characterId, int currentLevel)
		{
			var milestones = romanceModel.GetMilestonesConfig(characterId);
			if (currentLevel + 1 < milestones.characterMilestonesConfig.Length)
			{
				// The search starts after currentLevel, so the current major milestone itself is
				// never returned.
				for (int i = currentLevel + 1; i < milestones.characterMilestonesConfig.Length; i++)
				{
					if (milestones.characterMilestonesConfig[i].majorMilestone != RomanceMajorMilestone.None)
					{
						return i;
					}
				}
			}
			return milestones.characterMilestonesConfig.Length;
		}
		
		/// <summary>
		/// The count includes the major milestone itself: current level 4 with its major at 2 gives
		/// 4 - 2 + 1 = 3.
		/// </summary>
		private int GetNumberOfCompletedMinorMilestones(string characterId, RomanceCharacterMilestoneConfig majorMilestoneConfig, RomanceCharacterMilestoneConfig milestoneConfig)
		{
			var majorLevel = romanceModel.GetMilestoneLevel(characterId, majorMilestoneConfig);
			var level = romanceModel.GetMilestoneLevel(characterId, milestoneConfig);
			var completedMinors = level - majorLevel + 1;
			return completedMinors;
		}
		
		/// <summary>
		/// Lists what the current milestone grants on level-up: each resource as +amount and name,
		/// an unlocked dialog option with its icon from the romance config, and an errand unlock
		/// with the config's short text and icon.
		/// </summary>
		private IList<RewardWidgetData> GetLevelUpRewards(string characterId)
		{
			var rewards = new List<RewardWidgetData>();
			RomanceCharacterData charData = romanceModel.GetCharacterData(characterId);
			var config = romanceModel.GetMilestoneConfig(characterId, charData.milestoneLevel);

			foreach (var resourceReward in config.resourceRewardTransactions)
			{
				var message = string.Format("+{0} {1}", resourceReward.minValue.ToString(), resourceReward.resource.resourceName.Translate());
				rewards.Add(new RewardWidgetData {Message = message, MessageRelationshipView = message, Icon = resourceReward.resource.sprite});
			}
			
			if (config.unlockDialogOption != RomanceDialogOption.None)
			{
				var message = "Unlock " + config.unlockDialogOption;
				var dialogOptionsConfig = romanceModel.Config.dialogOptions.Find(x => x.dialogOption == config.unlockDialogOption);
				rewards.Add(new RewardWidgetData {Message = message, MessageRelationshipView = message, Icon = dialogOptionsConfig.unlockSprite});
			}
			
			if (config.unlockErrand)
			{
				var message = romanceModel.Config.errandUnlockTextShort;
				var icon = romanceModel.Config.errandUnlockIcon;
				rewards.Add(new RewardWidgetData {Message = message, MessageRelationshipView = message, Icon = icon});
			}
			return rewards;
		}
	}
}
