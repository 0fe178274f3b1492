/*
 * Builds a debug panel of level rows, one for player experience, one per career when career config
 * exists, and one per character that has a relationship level. Each row is cloned from a template
 * row and filled with current resource values. Rows for characters in the romance model get
 * milestone, date and points controls wired to romance commands. Other rows get a level editor,
 * and applying it reaches the typed level by running point transactions or by resetting the
 * resource. UpdatePanel must run first, because it injects the dependencies, wires the shared
 * apply button and builds the rows that ApplyButtonHandler and UpdateAll later walk through the
 * panel's children.
 */
using System.Linq;
using FenbeVex.Configs;
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.RomanceSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Controllers.Debug;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Game.GameResourceSystem.Configs;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using FenbeVex.Controller;
using FenbeVex.Enums;
using FenbeVex.UserResourceEngine.Events;

namespace FenbeVex.QuateVel.View
{
	internal class FakeExperienceAndRelationshipView : FenbeVex.IoC.MCVS.View
	{
		[SerializeField]
		private Button applyButton;

		[SerializeField]
		private Transform panel;

		[SerializeField]
		private GameObject template;

		[Inject]
		private IGameResourceModel gameResourceModel;

		[Inject]
		private IResourceUtils resUtils;

		[Inject]
		private GameConfig gameConfig;

		[Inject]
		private GlobalViewModel viewModel;

		[Inject]
		private ILogger logger;

		[Inject]
		private IGameResourceCollection configs;

		[Inject]
		private ICharacterCollectionConfig characters;

		[Inject]
		private ICareerModel careerModel;

		[Inject]
		private ICommandExecutor commandExecutor;

		[Inject]
		private IRomanceModel romanceModel;

		/// <summary>
		/// Injection runs here, so the injected fields below can only be used after this call.
		/// Existing children of the panel are removed before new clones are added, so a rebuild
		/// replaces the rows rather than stacking them.
		/// </summary>
		internal void UpdatePanel()
		{
			this.InjectMono();
			this.applyButton.onClick.AddListener(ApplyButtonHandler);
			this.panel.RemoveChildren();

			Create(configs.GetGameResource(GameResourceEnum.ExperienceLevel),
						configs.GetGameResource(GameResourceEnum.Experience),
						GameConfigHelper.GetExperienceLevelCap(gameConfig), null);

			// Careers
			if (gameConfig.careerConfig != null)
			{
				var config = gameConfig.careerConfig.Journalism;
				// The career rows share one cap, the number of follower level steps.
				Create(config.LevelResourceConfig, config.FollowersResourceConfig, gameConfig.followerLevelSteps.Length, null);

				config = gameConfig.careerConfig.Fashion;
				Create(config.LevelResourceConfig, config.FollowersResourceConfig, gameConfig.followerLevelSteps.Length, null);

				config = gameConfig.careerConfig.Photography;
				Create(config.LevelResourceConfig, config.FollowersResourceConfig, gameConfig.followerLevelSteps.Length, null);
			}

			// Relationships

			var sortedCharacters = characters.characters.OrderBy(character => character.characterName);
			foreach (var character in sortedCharacters)
			{
				// Characters without a relationship level resource get no row.
				if (character.relationShipLevel == null)
					continue;

				Create(character.relationShipLevel, character.relationShipPoints,
									GameConfigHelper.GetRelationshipLevelCap(gameConfig, character), character);
			}

			// The template is hidden only after all clones exist. Create activates each clone
			// itself, so clones stay visible even when the template is already inactive on a later
			// rebuild.
			this.template.SetActive(false);
		}

		private void Create(GameResourceConfig levelConfig, GameResourceConfig pointsConfig, int cap, CharacterConfig character)
		{
			// Passing false for worldPositionStays keeps the template's local layout under the
			// panel.
			GameObject go = Instantiate(this.template, this.panel, false);
			go.SetActive(true);
			FakeLevelView fakeLevelView = go.GetComponent<FakeLevelView>();
			fakeLevelView.levelConfig = levelConfig;
			fakeLevelView.pointsConfig = pointsConfig;
			fakeLevelView.cap = cap;
			fakeLevelView.character = character;

			// Romance characters edit milestones instead of levels, so the level editor controls
			// are hidden and the romance controls are shown. FakeLevelView.Start fills the
			// milestone dropdown only because the dropdown is active by then.
			if (character != null && romanceModel.RomanceCharacters.ContainsKey(character.id))
			{
				fakeLevelView.OnMilestoneApplyClicked += (v) => ApplyMilestoneLevelup(v);
				fakeLevelView.OnDateClicked += (v) => DateButtonHandler(v);
				fakeLevelView.OnRelationshipPointsClicked += (v) => ApplyRelationshipPoints(v);

				fakeLevelView.MilestoneApplyButton.gameObject.SetActive(true);
				fakeLevelView.DateButton.gameObject.SetActive(true);
				fakeLevelView.RelationshipPointsApplyButton.gameObject.SetActive(true);
				fakeLevelView.RelationshipPointsInput.gameObject.SetActive(true);
				fakeLevelView.MilestoneConfigs.gameObject.SetActive(true);
				fakeLevelView.ApplyButton.gameObject.SetActive(false);
				fakeLevelView.PlusButton.gameObject.SetActive(false);
				fakeLevelView.MinusButton.gameObject.SetActive(false);
				fakeLevelView.LevelInput.gameObject.SetActive(false);
				fakeLevelView.CurrentPoints.gameObject.SetActive(false);
				fakeLevelView.CurrentLevel.gameObject.SetActive(false);
				fakeLevelView.CurrentCap.gameObject.SetActive(false);
			}
			else
			{
				// After this row applies its level, every row is refreshed from its current
				// resource values, not just this one.
				fakeLevelView.OnApplyClicked += (v) =>
				{
					ApplyLevel(v.levelConfig, v.pointsConfig, v.Level, v.cap, v.character);
					UpdateAll();
				};
			}

			// The values shown come from the live resources, not from the config.
			string level = this.resUtils.GetValue(levelConfig).ToString();
			string points = this.resUtils.GetValue(pointsConfig).ToString();

			fakeLevelView.UpdateView(level, points);
		}

		/// <summary>
		/// Applies the level typed in every row, in panel order, and refreshes each row right after
		/// its own change.
		/// </summary>
		private void ApplyButtonHandler()
		{
			for (int i = 0; i < this.panel.childCount; i++)
			{
				Transform child = this.panel.GetChild(i);
				FakeLevelView fakeLevelView = child.GetComponent<FakeLevelView>();

				if (fakeLevelView != null)
				{
					ApplyLevel(fakeLevelView.levelConfig, fakeLevelView.pointsConfig, fakeLevelView.Level, fakeLevelView.cap, fakeLevelView.character);

					string level = this.resUtils.GetValue(fakeLevelView.levelConfig).ToString();
					string points = this.resUtils.GetValue(fakeLevelView.pointsConfig).ToString();
					fakeLevelView.UpdateView(level, points);
				}
			}
		}

		private void DateButtonHandler(FakeLevelView view)
		{
			TriggerDate(view.character);
		}

		/// <summary>
		/// Advances the character's milestones up to the one selected in the dropdown. Options are
		/// walked in dropdown order, and any whose milestone level is below the character's current
		/// level is skipped. Every other option gets a levelup command for its pointsNeeded minus
		/// the points read before the loop, followed by a date. The walk stops at the option whose
		/// title matches the selection, and that option's level is stored on the character data.
		/// </summary>
		private void ApplyMilestoneLevelup(FakeLevelView view)
		{
			RomanceCharacterData characterData = romanceModel.GetCharacterData(view.character.id);
			int level = characterData.milestoneLevel;
			int points = characterData.milestonePoints;
			var dropdownOption = (DataOption<RomanceCharacterMilestoneConfig>)view.MilestoneConfigs.options[view.MilestoneConfigs.value];
			var configData = dropdownOption.data;

			foreach (DataOption<RomanceCharacterMilestoneConfig> option in view.MilestoneConfigs.options)
			{
				int milestoneLevel = romanceModel.GetMilestoneLevel(view.character.id, option.data);

				if (milestoneLevel < level)
				{
					continue;
				}

				TriggerMilestoneLevelup(view.character, option.data.pointsNeeded - points, 0);
				TriggerDate(view.character);

				if (configData.title == option.data.title)
				{
					characterData.milestoneLevel = milestoneLevel;
					break;
				}
			}
		}

		private void ApplyRelationshipPoints(FakeLevelView view)
		{
			int points = 0;
			// Text that does not parse leaves points at 0, so nothing is added, and negative
			// numbers are ignored. The points go straight onto the character data rather than
			// through a transaction.
			int.TryParse(view.RelationshipPointsInput.text, out points);

			if (points >= 0)
			{
				RomanceCharacterData characterData = romanceModel.GetCharacterData(view.character.id);
				characterData.milestonePoints += points;
			}
		}

		/// <summary>
		/// Refreshes each row from the current resource values without applying anything.
		/// </summary>
		private void UpdateAll()
		{
			for (int i = 0; i < this.panel.childCount; i++)
			{
				Transform child = this.panel.GetChild(i);
				FakeLevelView fakeLevelView = child.GetComponent<FakeLevelView>();

				if (fakeLevelView != null)
				{
					string level = this.resUtils.GetValue(fakeLevelView.levelConfig).ToString();
					string points = this.resUtils.GetValue(fakeLevelView.pointsConfig).ToString();
					fakeLevelView.UpdateView(level, points);
				}
			}
		}

		/// <summary>
		/// Picks the threshold for currentLevel from the config helper, based on the level
		/// resource's type. The character is used only for relationship levels, and any other type
		/// yields 0.
		/// </summary>
		private int GetPointsNeeded(GameResourceConfig levelConfig, int currentLevel, CharacterConfig character = null)
		{
			int pointsNeeded = 0;

			if (levelConfig.type == GameResourceType.ExperienceLevel)
			{
				pointsNeeded = GameConfigHelper.GetExperienceForLevel(gameConfig, currentLevel);
			}
			else if (levelConfig.type == GameResourceType.RelationshipLevel)
			{
				pointsNeeded = GameConfigHelper.GetRelationshipPointsForLevel(gameConfig, character, currentLevel);
			}
			else if (levelConfig.type == GameResourceType.FollowerLevel)
			{
				pointsNeeded = GameConfigHelper.GetFollowerPointsByLevel(gameConfig, currentLevel);
			}

			return pointsNeeded;
		}

		private void ApplyLevel(GameResourceConfig levelConfig, GameResourceConfig pointsConfig, int newLevel, int cap, CharacterConfig character)
		{
			// Skip mode stays on for the whole change and is turned off at the end. This also
			// happens when newLevel equals the current level and nothing else is done.
			this.viewModel.SkipModeEnabled = true;

			var currentLevel = this.resUtils.GetValue(levelConfig);

			if (currentLevel < newLevel)
			{
				// levelup until new level is reached
				while (currentLevel < newLevel && currentLevel < cap)
				{
					// Each pass tops the points up to the threshold for the current level and then
					// rereads the level, so the loop ends at newLevel or at cap. Example: with
					// current 2, newLevel 4 and cap 3, if the level rises to 3 after one pass, the
					// loop stops there at the cap even though 4 was asked for.
					int pointsNeeded = GetPointsNeeded(levelConfig, currentLevel, character);
					int points = this.resUtils.GetValue(pointsConfig);
					int pointsDiff = pointsNeeded - points;

					// Add points
					this.Resolve<ICommandExecutor>()
					.Execute(new RunTransactionCommand()
					{
						transactions = new[]
						{
								new GameResourceTransaction(pointsConfig, pointsDiff),
						}
					});

					currentLevel = this.resUtils.GetValue(levelConfig);
				}
			}
			else if (currentLevel > newLevel)
			{
				// reset level & points to zero & go back to new level
				this.gameResourceModel.SetValue(pointsConfig.id, 0);
				this.gameResourceModel.SetValue(levelConfig.id, newLevel);

				this.logger.Log("Debug", $"reset level {levelConfig.name} BACK to {newLevel}");

				// These are the points given back after the reset. For follower levels they are
				// the sum of the follower points of levels 0 to newLevel minus 1, so newLevel 2
				// sums levels 0 and 1. Any other type gets a single point.
				int pointsAwared = 0;

				if (levelConfig.type == GameResourceType.FollowerLevel)
				{
					for (int level = 0; level < newLevel; level++)
					{
						pointsAwared += GameConfigHelper.GetFollowerPointsByLevel(gameConfig, level);
					}
				}
				else
				{
					pointsAwared = 1;
				}

				// Add points
				this.Resolve<ICommandExecutor>()
				.Execute(new RunTransactionCommand()
				{
					transactions = new[]
					{
						new GameResourceTransaction(pointsConfig, pointsAwared),
					}
				});

				// Announces the new level with a SetView event, since the model was written
				// directly above.
				new GameResourceEvent()
				{
					config = levelConfig,
					value = newLevel,
					type = GameResourceEvent.GameResourceEventType.SetView
				}.Dispatch();
			}

			this.viewModel.SkipModeEnabled = false;
		}

		private void TriggerDate(CharacterConfig character)
		{
			// The command is created with new rather than resolved, so it is injected before it is
			// executed.
			var command = new RomanceTriggerDateCommand(character, null, 0, 0);
			command.Inject();
			commandExecutor.Execute(command);
		}

		private void TriggerMilestoneLevelup(CharacterConfig character, int pointsNeeded, int pointsNeededNextMilestone)
		{
			var command = new RomanceMilestoneLevelupCommand(character, null, pointsNeeded, pointsNeededNextMilestone);
			command.Inject();
			commandExecutor.Execute(command);
		}
	}
}
