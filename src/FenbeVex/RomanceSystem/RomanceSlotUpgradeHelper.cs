/*
 * Answers romance slot purchase questions from the injected romance model and runs the purchase as
 * a command. The cost is taken from the config by how many slots are already bought and turned
 * into a negative diamonds transaction. That transaction feeds both the purchase and the check on
 * whether it can run.
 */
using FenbeVex.Controller;
using FenbeVex.Enums;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using FenbeVex.Game.GameResourceSystem.Configs;

namespace FenbeVex.RomanceSystem
{
	class RomanceSlotUpgradeHelper : Injectable
	{
		[Inject] private IRomanceModel romanceModel;
		[Inject] private ICommandExecutor commandExecutor;
		[Inject] private IGameResourceCollection config;

		public bool CanAddNewRomanceCharacter
		{
			get
			{
				var numSlots = romanceModel.GetPurchasedRomanceSlots();
				var taken = romanceModel.DatabaleCharacters.Count;
				// True only while purchased slots outnumber the characters already taking one.
				return numSlots > taken;
			}
		}

		public int NumRomanceSlots => romanceModel.GetPurchasedRomanceSlots();

		public int RomanceSlotUpgradeCost 
		{
			get
			{
				var currentPurchacedRomanceSlot = romanceModel.GetPurchasedRomanceSlots();
				var upgradeCosts = romanceModel.Config.relationshipSlotUpgradeCost;
				// The purchased count indexes the next cost, and past the end the last price
				// repeats. With costs 50, 100 and 200, one slot bought gives 100 and five give
				// 200.
				return upgradeCosts.Length <= currentPurchacedRomanceSlot
					       ? upgradeCosts.Last()
					       : upgradeCosts[currentPurchacedRomanceSlot];
			}
		}

		public GameResourceTransaction RomanceSlotUpgradeTransaction
		{
			get
			{
				// Negated so the transaction spends diamonds.
				var amount = -RomanceSlotUpgradeCost;
				var resource = config.GetGameResource(GameResourceEnum.Diamonds);
				return new GameResourceTransaction { minValue = amount, resource = resource };
			}
		}

		public void PurchaseRomanceSlot()
		{
			var cmd = new RomancePurchaseRelationshipSlotCommand(RomanceSlotUpgradeTransaction);
			commandExecutor.Execute(cmd);
		}

		public bool CanPurchaseRomanceSlot
		{
			get
			{
				// A new command is injected and only asked CanExecute; nothing is executed.
				var cmd = new RomancePurchaseRelationshipSlotCommand(RomanceSlotUpgradeTransaction);
				cmd.Inject();
				return cmd.CanExecute;
			}
		}
	}
}
