/*
 * Applies a location purchase. It marks the location as purchased, unlocks and shows it, charges
 * each required resource and grants each reward resource. It returns all resource transactions it
 * created, each followed by any follow-ups that the delegate produced.
 */
using System;
using System.Collections.Generic;

using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Utilities;

namespace FenbeVex.UserResourceEngine.Utils {
	public class LocationTransactionApplier : BaseGameTransactionApplier<GameLocationTransaction>, Injectable {

		[Inject]
		LocationModel locationModel;

		[Inject]
		ITrackingUtilities track;

		Func<GameResourceConfig, int, BaseGameTransaction[]> applyTransactionDelegate;

		public LocationTransactionApplier(Func<GameResourceConfig, int, BaseGameTransaction[]> applyTransactionDelegate) {
			this.applyTransactionDelegate = applyTransactionDelegate;
		}

		public override IList<BaseGameTransaction> Apply(GameLocationTransaction transaction) {
			List<BaseGameTransaction> res = new List<BaseGameTransaction>();
			locationModel.PurchaseLocation(transaction.LocationConfig.id);
			locationModel.ChangeLocationState(transaction.LocationConfig, LocationSystem.LocationState.Unlocked, LocationVisibilityState.Show, "Purchased!");
			foreach (var requiredResource in transaction.LocationConfig.requiredResources) {
				// The cost is always made negative whatever sign the config uses, so a minValue of
				// 50 or -50 both become -50.
				GameResourceTransaction resourceTransaction = requiredResource.resource.ToTransaction(-Math.Abs(requiredResource.minValue));
				// The delegate applies the change and may return further transactions. A null
				// result is treated as none.
				BaseGameTransaction[] followUps = applyTransactionDelegate(resourceTransaction.resource, resourceTransaction.Value);
				res.Add(resourceTransaction);
				if (followUps != null) res.AddRange(followUps);
				// Only costs are tracked; the reward loop below records nothing.
				track.TrackPurchase("Location", transaction.LocationConfig.id, requiredResource.resource, -Math.Abs(requiredResource.minValue));
			}
			foreach (var rewardResource in transaction.LocationConfig.rewardResources) {
				// Rewards use minValue with its sign unchanged.
				GameResourceTransaction resourceTransaction = rewardResource.resource.ToTransaction(rewardResource.minValue);
				BaseGameTransaction[] followUps = applyTransactionDelegate(resourceTransaction.resource, resourceTransaction.Value);
				res.Add(resourceTransaction);
				if (followUps != null) res.AddRange(followUps);
			}

			return res.ToArray();
		}
	}
}
