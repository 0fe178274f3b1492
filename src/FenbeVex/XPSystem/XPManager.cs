/*
 * Turns experience-level gains into level-up data for a popup. Init stores the resource collection
 * and the per-level reward table and subscribes to applied resource transactions; Uninit removes
 * that subscription. A level count comes either from an experience-level transaction in an applied
 * batch or from the model's XpLeveledUpAmount. TryToShowLevelUpPopup then gathers resource
 * rewards, location state changes and newly unlocked clothes for the levels crossed. Finally it
 * raises OnXPLevelUp with a single shared XPLevelUpData instance.
 */
using System.Collections.Generic;
using FenbeVex.Game.Clothes;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.IoC;
using FenbeVex.Enums;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System;
using FenbeVex.RewadsSystem;

namespace FenbeVex.XPSystem
{
	public class XPManager : Injectable
	{
		public event Action<XPLevelUpData> OnXPLevelUp;
		[Inject]
		private IResourceUtils resUtils;
		[Inject]
		private RewardsSystemUtils rewardsSystemUtils;
		[Inject]
		private IGameResourceModel resModel;
		[Inject]
		IClothesLibrary clothesLibrary;

		/// <summary>
		/// The same object is reused for every dispatch, so the next level-up overwrites what
		/// handlers received.
		/// </summary>
		private XPLevelUpData data;

		IGameResourceCollection gameResources;
		XPLevelUpReward[] xpLevelRewards;

		public void Init(IGameResourceCollection gameResources, XPLevelUpReward[] xpLevelRewards)
		{
			this.gameResources = gameResources;
			this.xpLevelRewards = xpLevelRewards;

			data = new XPLevelUpData();

			resModel.OnTransactionApplied += GameResourceEventHandler;
		}

		public void Uninit()
		{
			if (resModel != null)
			{
				resModel.OnTransactionApplied -= GameResourceEventHandler;
			}
		}
		public void TryToShowLevelUpPopupIfPendingXPRewardsExist()
		{
			// Copies the model's XpLeveledUpAmount; the popup path runs only when that amount is
			// positive.
			data.leveledUpAmount = resModel.XpLeveledUpAmount;

			if (data.leveledUpAmount > 0)
			{
				TryToShowLevelUpPopup();
			}
		}
		private void GameResourceEventHandler(TransactionBatch batch)
		{
			var resourceTransactions = batch.transaction.OfType<GameResourceTransaction>();
			// Only the first experience-level transaction in the batch is used, and its Value is
			// taken as the number of levels gained.
			var xpTransaction = resourceTransactions.Find(x => x.resource != null && x.resource.type == GameResourceType.ExperienceLevel);
			if (xpTransaction != null)
			{
				data.leveledUpAmount = xpTransaction.Value;
				TryToShowLevelUpPopup();
			}
		}

		private void TryToShowLevelUpPopup()
		{
			// This is the level after the gain, and it must be a valid index into xpLevelRewards.
			// With 10 entries, only levels 0 to 9 go on to build rewards.
			int userXpLevel = resUtils.GetValue(GameResourceEnum.ExperienceLevel, false);

			// Compatibility: only try to show rewards if user didn't pass the page where the config had missing data because it wasn't updated yet.
			bool isLevelFound = userXpLevel < xpLevelRewards.Length;
			if (isLevelFound)
			{
				resUtils.CollectPendingDropItems(false, GameResourceType.ExperiencePoints);
				var rewardsForThisLevel = rewardsSystemUtils.GetLevelUpRewards(xpLevelRewards, userXpLevel, data.leveledUpAmount);
				GameResourceConfig xpGameResourceConfig = gameResources.GetGameResource(GameResourceEnum.ExperienceLevel);

				data.resRewards = rewardsSystemUtils.GetResourceRewards(rewardsForThisLevel, data.leveledUpAmount, userXpLevel);
				data.locationStateChanges = rewardsSystemUtils.GetLocationStateChangesRewards(rewardsForThisLevel, data.leveledUpAmount, userXpLevel);
				// Clothes are looked up between the level before the gain and the current level.
				// For example, level 7 with 2 levels gained asks for the range 5 to 7.
				data.newClothes = clothesLibrary.GetUnlockedItems((xpGameResourceConfig), userXpLevel - data.leveledUpAmount, userXpLevel);

				data.userXpLevel = userXpLevel;

				OnXPLevelUp.Dispatch(data);
			}
		}
	}

	public class XPLevelUpData
	{
		public int leveledUpAmount;
		public int userXpLevel;
		public GameResourceTransaction[] resRewards;
		public LocationSystem.LocationStateChange[] locationStateChanges;
		public IList<Game.Clothes.ClothesConfig> newClothes;
	}
}
