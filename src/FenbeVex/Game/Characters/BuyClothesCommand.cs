/*
 * Buys a batch of clothes items in one step. GetErrors reports an error if any item is already
 * owned, or if the combined cash or diamond price is more than the balance. Execute records every
 * item as owned and tracks each purchase. It then applies one transaction batch that deducts both
 * currencies and adds the batch's total status as PlayerImage. The FirstPurchase checkpoint is set
 * the first time any purchase runs, and the colour purchase command uses the same key.
 */
namespace FenbeVex.Game.Characters
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Hollywood.Configs;
	using FenbeVex.CheckpointSystem;
	using FenbeVex.Controllers.Commands.Quests;
	using FenbeVex.Enums;
	using FenbeVex.Game.Clothes;
	using FenbeVex.Game.GameResourceSystem.Configs;
	using FenbeVex.IoC;
	using FenbeVex.IoC.Commands;
	using FenbeVex.UserResourceEngine.Configs;
	using FenbeVex.UserResourceEngine.Models;
	using FenbeVex.UserResourceEngine.Utils;
	using FenbeVex.Utilities;
	using UnityEngine;

	public class BuyClothesCommand : Command
	{
		private const string FirstPurchaseCheckpoint = "FirstPurchase";

		private readonly IEnumerable<ClothesConfig> clothesConfigs;

		[Inject]
		private ITrackingUtilities track;
		[Inject]
		private ICharacterClothesModel characterClothesModel;
		[Inject]
		private IGameResourceModel resourceModel;
		[Inject]
		private IGameResourceCollection gameResourceCollection;
		[Inject]
		private Config config;
		[Inject]
		private IResourceUtils resourceUtils;
		[Inject]
		private ICheckpointModel checkpointModel;

		public BuyClothesCommand(IEnumerable<ClothesConfig> clothesConfigs)
		{
			this.clothesConfigs = clothesConfigs;
		}

		/// <summary>
		/// Built fresh on each read, so it reflects the balances and owned items at that moment.
		/// </summary>
		public override CommandError[] ExecutionErrors
		{
			get { return GetErrors(); }
		}

		public override bool ShouldFlush
		{
			get { return true; }
		}

		/// <summary>
		/// Item names go into BoughtItems before the currency transactions are applied, and nothing
		/// in this method checks balances.
		/// </summary>
		public override CommandResult Execute()
		{
			foreach (var config in clothesConfigs)
			{
				characterClothesModel.BoughtItems.Add(config.name);
				track.TrackPurchase("Clothes", config.name, config.GetBuyTransaction(gameResourceCollection));
			}

			var price = clothesConfigs.GetTotalPrice();
			var totalStatus = clothesConfigs.GetTotalStatus();

			var transactions = new List<BaseGameTransaction>();
			// Costs are added as negative amounts, and zero totals add no entry; e.g. soft 150,
			// hard 0, status 5 gives [Cash -150, PlayerImage +5].
			if (price.SoftCurrency > 0)
				transactions.Add(GameResourceEnum.Cash.ToTransaction(gameResourceCollection, -price.SoftCurrency));
			if (price.HardCurrency > 0)
				transactions.Add(GameResourceEnum.Diamonds.ToTransaction(gameResourceCollection, -price.HardCurrency));
			if (totalStatus > 0)
			{
				// config here is the injected Config field, not the loop variable, whose scope
				// ended with the foreach.
				GameResourceConfig gameResource = config.GameResources.GetGameResource(GameResourceEnum.PlayerImage);
				transactions.Add(gameResource.ToTransaction(totalStatus));
			}

			resourceUtils.ApplyTransactions(new TransactionBatch()
			{
				transaction = transactions.ToArray(),
				type = TransactionBatchType.InGameWithoutDropItem
			});

			// Set only when missing, so later purchases leave the stored value untouched.
			if (!checkpointModel.HasCheckpoint(FirstPurchaseCheckpoint))
			{
				checkpointModel.Update(FirstPurchaseCheckpoint, 1);
			}
			return new CommandResult(true);
		}

		private CommandError[] GetErrors()
		{
			var errors = new List<CommandError>();

			// Check if already bought
			int cash = resourceUtils.GetValue(GameResourceEnum.Cash);
			int dmds = resourceUtils.GetValue(GameResourceEnum.Diamonds);

			foreach (var config in clothesConfigs)
			{
				// An owned item ends the check at once: only this one error is returned, and no
				// balance errors are added.
				if (characterClothesModel.BoughtItems.Contains(config.name))
				{
					return new CommandError[] {new CommandError(string.Format("Item with name {0} is already purchased", config.name))};
				}
			}

			var price = clothesConfigs.GetTotalPrice();

			// Check resources
			if (price.SoftCurrency > cash)
			{
				// Each error carries the full price, not the shortfall; holding 100 cash against a
				// price of 150 reports 150.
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
