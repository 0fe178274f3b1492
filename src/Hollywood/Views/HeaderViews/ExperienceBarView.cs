/*
 * Experience header bar that tracks the level and the points within it, with the slider showing
 * progress toward the next level's threshold. SetValue replaces both values and looks up the
 * threshold. AddValue asks the resource utils to work out any level-up for the new total. Once the
 * level reaches the config's cap, the texts switch to cap keys, the slider is filled and the
 * tooltip shows a max message.
 */
using FenbeVex.Configs;
using FenbeVex.Enums;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Utils;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.IoC;

namespace Hollywood.Views.HeaderViews
{
	public class ExperienceBarView : SimpleBarView
	{
		public Slider slider;

		public StandardText experienceLevelText;

		public StandardText experiencePointsText;

		[Inject]
		private IResourceUtils resUtils;

		[Inject]
		private GameConfig gameConfig;

		private int currentExperiencePoints;

		private int currentExperienceLevel;

		private int xpForNextLevel;

		private bool IsMaxLevelReached => currentExperienceLevel >= gameConfig.GetExperienceLevelCap();

		public override void Init()
		{
			base.Init();
			// Unlike the other bars, this one registers its tooltip handler itself. OnDestroy
			// removes it only if the trigger still exists.
			tooltipTrigger.onClick.AddListener(HandleTooltipTriggerClicked);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			if (tooltipTrigger != null)
			{
				tooltipTrigger.onClick.RemoveListener(HandleTooltipTriggerClicked);
			}
		}

		protected override void HandleTooltipTriggerClicked()
		{
			GameResourceConfig gameResourceConfig = resUtils.GetGameResourceConfig(GameResourceEnum.Experience);
			// The normal message is always built and then replaced at the cap. For example, 40 of
			// 100 points at level 4 reports 60 missing and a next level of 5.
			int missingPoints = xpForNextLevel - currentExperiencePoints;
			string resourceName = gameResourceConfig.resourceName.Translate();
			string message = string.Format("hud.tooltip.experience.text".Translate(), missingPoints, resourceName, currentExperienceLevel + 1);
			if (IsMaxLevelReached)
			{
				message = "hud.tooltip.experience.text.max".Translate();
			}
			ShowTooltipView(null, message, resourceName, gameResourceConfig.sprite);
		}

		public void SetValue(int experience, int experienceLevel)
		{
			currentExperiencePoints = experience;
			currentExperienceLevel = experienceLevel;
			xpForNextLevel = resUtils.GetExperienceForNextLevel(currentExperienceLevel);
			UpdateText();
		}

		public void AddValue(int value)
		{
			// If the level changes, points are taken from the returned info and the threshold is
			// looked up again. At the same level the returned points are ignored and value is
			// added to the stored points.
			LevelAndPoints experienceLevelInfo = resUtils.GetExperienceLevelInfo(currentExperiencePoints + value, currentExperienceLevel);
			int level = experienceLevelInfo.level;
			int points = experienceLevelInfo.points;
			if (level != currentExperienceLevel)
			{
				currentExperienceLevel = level;
				currentExperiencePoints = points;
				xpForNextLevel = resUtils.GetExperienceForNextLevel(currentExperienceLevel);
			}
			else
			{
				currentExperiencePoints += value;
			}
			UpdateText();
		}

		private void UpdateText()
		{
			if (IsMaxLevelReached )
			{
				experienceLevelText.TextKey = "resources.cap_max";
				experiencePointsText.TextKey = "resources.cap_more_comming_soon";
				slider.value = slider.maxValue;
				return;
			}
			experienceLevelText.text = $"Level: {currentExperienceLevel}";
			experiencePointsText.text = $"{currentExperiencePoints} / {xpForNextLevel}";
			// Example: 250 of 1000 gives 0.25. Below the cap, the texts are set directly rather
			// than through TextKey.
			float value = (float)currentExperiencePoints / (float)xpForNextLevel;
			slider.value = value;
		}
	}
}
