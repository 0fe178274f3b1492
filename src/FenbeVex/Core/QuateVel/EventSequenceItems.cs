/*
 * Holds two sequence items that grant the gap between a resource's current value and the figure
 * GameConfigHelper returns for the current level. EventSequenceItemXPLevelUp uses experience.
 * EventSequenceItemRelationshipLevelUp uses the relationship points of the user's romantic
 * interest. Each item reads its level and current value through resUtils, computes the gap and
 * runs one transaction through the command executor.
 */
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Core.QuateVel;
using FenbeVex.Enums;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.RelationshipSystem;
using FenbeVex.UserResourceEngine.Controllers.Debug;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserSystem;

namespace FenbeVex.Core.QuateVel
{
	public class EventSequenceItemXPLevelUp : EventSequenceItem
	{
		[Inject]
		private IGameResourceCollection gameResources;

		[Inject]
		private IResourceUtils resUtils;

		[Inject]
		private GameConfig gameConfig;

		[Inject]
		private IGameResourceModel resModel;

		[Inject]
		private ICommandExecutor executor;

		public override void Action()
		{
			UserResourceEngine.Configs.GameResourceConfig resource;
			int needed;
			// The resource and amount come back as out parameters, so the transaction is built
			// from values read just before it.
			GetResourcesForLevelUp(out resource, out needed);
			
			RunTransactionCommand cmd = new RunTransactionCommand(false);
			cmd.transactions = new GameResourceTransaction[1];
			cmd.transactions[0] = new GameResourceTransaction(resource, needed);
			executor.Execute(cmd);
		}

		private void GetResourcesForLevelUp(out UserResourceEngine.Configs.GameResourceConfig resource, out int needed)
		{
			resource = gameResources.GetGameResource(GameResourceEnum.Experience);
			
			int currentLevel = resUtils.GetValue(GameResourceEnum.ExperienceLevel, false);
			int pb = resUtils.GetValue(GameResourceEnum.Experience, false);

			// Example: at level 3 with a threshold of 500 and 320 experience held, needed is 180.
			int current = GameConfigHelper.GetExperienceForLevel(gameConfig, currentLevel);
			// If the held value is already above the threshold, needed is negative.
			needed = current - pb;
		}
	}

	public class EventSequenceItemRelationshipLevelUp : EventSequenceItem
	{
		[Inject]
		private UserDataModel userDataModel;

		[Inject]
		private ICharacterCollectionConfig characterConfigCollection;

		[Inject]
		private GameConfig gameConfig;

		[Inject]
		private IGameResourceModel resModel;

		[Inject]
		private IResourceUtils resUtils;

		[Inject]
		private ICommandExecutor executor;

		public override void Action()
		{
			UserResourceEngine.Configs.GameResourceConfig resource;
			int needed;
			GetRelationshipPointsForLevelUp(out resource, out needed);
			
			RunTransactionCommand cmd = new RunTransactionCommand(false);
			cmd.transactions = new GameResourceTransaction[1];
			cmd.transactions[0] = new GameResourceTransaction(resource, needed);
			executor.Execute(cmd);
		}

		private void GetRelationshipPointsForLevelUp(out UserResourceEngine.Configs.GameResourceConfig resource, out int needed)
		{
			// The target character is the user's current romantic interest. Its config supplies
			// both the points resource and the level resource.
			CharacterConfig targetCharacter = characterConfigCollection.GetRomanticInterestConfig(userDataModel.RomanticInterest);
			resource = targetCharacter.relationShipPoints;
			
			int currentLevel = resUtils.GetValue(targetCharacter.relationShipLevel, false);
			int pb = resUtils.GetValue(resource, false);

			// The threshold depends on both the character and its current relationship level.
			// Example: a threshold of 200 with 150 points held gives needed 50.
			int current = GameConfigHelper.GetRelationshipPointsForLevel(gameConfig, targetCharacter, currentLevel);
			needed = current - pb;
		}
	}
}
