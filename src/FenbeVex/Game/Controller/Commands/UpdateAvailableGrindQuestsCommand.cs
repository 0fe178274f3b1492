/*
 * Refreshes the grind quest of each given character and charges for refreshes that are not free
 * when the player triggered them. ExecutionErrors checks affordability by multiplying the
 * configured next-quest price by the number of characters whose next refresh is not free. Execute
 * updates each character through the grind quest updater, marks user-triggered updates as bought,
 * applies the charge and tracks the purchase.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace FenbeVex.Game.Controller.Commands
{
	using FenbeVex.Utilities;
	public class UpdateAvailableGrindQuestsCommand : Command
	{
		[Inject] private ITimeProvider timeProvider;
		[Inject] private GameConfig gameConfig;
		[Inject] private IQuestCollectionConfig questCollection;
		[Inject] private IGameResourceModel gameResources;
		[Inject] private IQuestsModel questsModel;
		[Inject] private IResourceUtils resUtils;
		[Inject] private IQuestUtilities questUtils;
		[Inject] private IGrindQuestUpdater grindQuestUpdater;
		[Inject] private ITrackingUtilities trackUtils;

		private CharacterConfig[] characters;
		private bool userInduced;

		public UpdateAvailableGrindQuestsCommand(bool userInduced, params CharacterConfig[] characters)
		{
			this.characters = characters;
			this.userInduced = userInduced;
		}

		public override CommandResult Execute()
		{
			GrindQuestsModel grindQuestModel = questsModel.grindQuestModel;

			foreach(CharacterConfig character in characters) {
				// Evaluated before the update call, so the decision reflects whether the refresh
				// was free at that moment.
				bool isPayingForRefresh = !questUtils.IsNextGrindQuestFree(character) && userInduced;

				if(grindQuestUpdater.UpdateGrindQuest(grindQuestModel, character.id) && userInduced) {
					grindQuestModel.SetCharacterGrindQuestForMoney(character.id, true);
				}

				if(isPayingForRefresh) {
					GameResourceTransaction transaction = gameConfig.grindQuestConfig.nextQuestPrice;
					// The configured amount goes through Math.Abs and is then negated, so the
					// transaction always deducts, whatever sign the config uses.
					resUtils.ApplyTransaction(new GameResourceTransaction(transaction.resource, -Math.Abs(transaction.minValue)), TransactionBatchType.InGame);
					trackUtils.TrackGrindQuestReshufflePurchase(transaction.minValue);
				}
			}

			return new CommandResult(true, true);
		}

		public override CommandError[] ExecutionErrors {
			get {
				List<CommandError> errors = base.ExecutionErrors.ToList();

				GameResourceTransaction priceToPay = gameConfig.grindQuestConfig.nextQuestPrice;
				List<CharacterConfig> charactersToUpdate = characters.FindAll(x => !questUtils.IsNextGrindQuestFree(x)).ToList();
				// For example, a price of 10 with three characters not free gives a total of 30.
				GameResourceTransaction nextForAllCharacters = new GameResourceTransaction(priceToPay.resource, priceToPay.Value * charactersToUpdate.Count);

				int actualValue = resUtils.GetValue(nextForAllCharacters.resource, false);

				if(actualValue < nextForAllCharacters.minValue) {
					// Passes the shortfall as a negative number: actual balance minus the required
					// minimum.
					errors.Add(new ResourceError(nextForAllCharacters.resource, actualValue - nextForAllCharacters.minValue, string.Empty));
				}

				return errors.ToArray();
			}
		}
	}
}
