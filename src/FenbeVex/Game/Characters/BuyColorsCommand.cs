/*
 * Buys a batch of clothing colours the same way clothes are bought. GetErrors reports an
 * already-owned colour or a combined price that can't be afforded. Execute marks every colour as
 * owned in the global dress-up model, tracks each purchase and applies one batch that deducts cash
 * and diamonds. Unlike the clothes purchase, there is no status reward. The literal
 * "FirstPurchase" key matches the clothes command's checkpoint, so whichever purchase happens
 * first sets it.
 */
namespace FenbeVex.Game.Characters
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using FenbeVex.CheckpointSystem;
	using FenbeVex.Controllers.Commands.Quests;
	using FenbeVex.Enums;
	using FenbeVex.Game.Clothes;
	using FenbeVex.IoC;
	using FenbeVex.IoC.Commands;
	using FenbeVex.UserResourceEngine.Models;
	using FenbeVex.UserResourceEngine.Utils;
	using FenbeVex.Utilities;

	internal class BuyColorsCommand : Command
	{
		[Inject]
		private ITrackingUtilities track;
		[Inject]
		private ICheckpointModel checkpointModel;
		[Inject]
		private Hollywood.Models.GlobalModel globalModel;
		[Inject]
		private GameResourceSystem.Configs.IGameResourceCollection gameResourceCollection;
		[Inject]
		private IResourceUtils resourceUtils;

		private IEnumerable<ColorConfig> colorsConfigs;

		public BuyColorsCommand(IEnumerable<ColorConfig> clothesConfigs)
		{
			colorsConfigs = clothesConfigs;
		}

		public override CommandError[] ExecutionErrors
		{
			get { return GetErrors(); }
		}

		public override bool ShouldFlush
		{
			get { return true; }
		}

		public override CommandResult Execute()
		{
			// Owned colours live on the dress-up model held by the global model, rather than on a
			// separately injected clothes model.
			CharacterClothesModel clothesModel = globalModel.dressUpModel;
			foreach (var config in colorsConfigs)
			{
				clothesModel.BoughtColors.Add(config.name);
				track.TrackPurchase("Clothes Color", config.name, config.GetBuyTransaction(gameResourceCollection));
			}

			var price = colorsConfigs.GetTotalPrice();

			var transactions = new List<BaseGameTransaction>();
			// Only non-zero totals become transactions, as negative amounts; a batch costing 0
			// cash and 20 diamonds yields just Diamonds -20.
			if (price.SoftCurrency > 0)
				transactions.Add(GameResourceEnum.Cash.ToTransaction(gameResourceCollection, -price.SoftCurrency));
			if (price.HardCurrency > 0)
				transactions.Add(GameResourceEnum.Diamonds.ToTransaction(gameResourceCollection, -price.HardCurrency));

			resourceUtils.ApplyTransactions(new TransactionBatch()
			{
				transaction = transactions.ToArray(),
				type = TransactionBatchType.InGameWithoutDropItem
			});

			// Set to 1 only when absent, so repeat purchases do not rewrite it.
			if (!checkpointModel.HasCheckpoint("FirstPurchase"))
			{
				checkpointModel.Update("FirstPurchase", 1);
			}
			return new CommandResult(true);
		}

		private CommandError[] GetErrors()
		{
			var errors = new List<CommandError>();
			var clothesModel = globalModel.dressUpModel;
			// Check if already bought
			int cash = resourceUtils.GetValue(GameResourceEnum.Cash);
			int dmds = resourceUtils.GetValue(GameResourceEnum.Diamonds);

			foreach (var config in colorsConfigs)
			{
				// The first owned colour ends the check with a single error, and the balance
				// checks are then skipped.
				if (clothesModel.BoughtColors.Contains(config.name))
				{
					return new CommandError[] { new CommandError(string.Format("Item with name {0} is already purchased", config.name)) };
				}
			}

			var price = colorsConfigs.GetTotalPrice();

			// Check resources
			if (price.SoftCurrency > cash)
			{
				// The error carries the full total; e.g. needing 80 cash while holding 30 reports
				// 80.
				errors.Add(new ResourceError(GameResourceEnum.Cash.ResourceEnumToConfig(gameResourceCollection), price.SoftCurrency));
			}
			if (price.HardCurrency > dmds)
			{
				errors.Add(new ResourceError(GameResourceEnum.Diamonds.ResourceEnumToConfig(gameResourceCollection), price.HardCurrency));
			}
			return errors.ToArray();
		}
	}
}
