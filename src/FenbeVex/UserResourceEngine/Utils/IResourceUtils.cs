/*
 * Declares the central resource service. It applies transactions and batches, reads resource
 * values with or without pending amounts, and checks quest conditions and goals against resource
 * and quest models. Handlers registered per GameResourceType through AddDelegate turn a config and
 * an amount into transactions; AddEnergyValue and AddExperienceValue have the same shape. It also
 * covers energy, experience and relationship level maths, a set of pending transactions and drop
 * items, and a per-resource cap check.
 */
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;
using FenbeVex.GameResourceSystem;
using System;

using Enums = FenbeVex.Enums;

namespace FenbeVex.UserResourceEngine.Utils
{
	public interface IResourceUtils : Injectable
	{
		void Init();

		/// <summary>
		/// The handler takes the same arguments and returns the same BaseGameTransaction array as
		/// AddEnergyValue, so such methods can be passed here directly.
		/// </summary>
		void AddDelegate(
			GameResourceType type,
			Func<GameResourceConfig, int, BaseGameTransaction[]> method);

		/// <summary>
		/// Returns a bool and takes the batch type with the transaction, while ApplyTransactions
		/// takes a whole batch and returns nothing.
		/// </summary>
		bool ApplyTransaction(BaseGameTransaction transaction, TransactionBatchType type);

		void ApplyTransactions(TransactionBatch batch);
		/// <summary>
		/// Same batch input as ApplyTransactions, plus a world spawn position and a bool result.
		/// </summary>
		bool ApplyTransactionsWithPosition(TransactionBatch batch, Vector3 spawnPosition);


		/// <summary>
		/// withPending defaults to false, so pending amounts are included only when a caller asks
		/// for them. The three overloads accept a resource as an int id, an enum or a config.
		/// </summary>
		int GetValue(int id, bool withPending = false);
		int GetValue(Enums.GameResourceEnum item, bool withPending = false);
		int GetValue(GameResourceConfig resource, bool withPending = false);

		GameResourceConfig GetGameResourceConfig(Enums.GameResourceEnum res);
		GameResourceConfig GetGameResourceConfig(int resId);

		LevelMultiplierRange GetLevelMultiplier(int level);
		
		QuestConditionGameResource[] QuestConditionGameResourcesPlayerNeeded(QuestModel quest, QuestStateEnum requestState);
		GameResourceTransaction[] QuestGoalsGameResourcesPlayerNeeded(QuestModel quest);

		/// <summary>
		/// One overload checks a single transaction and one checks an array; both report problems
		/// as a CommandError array.
		/// </summary>
		CommandError[] GetApplyTransactionsErrors(GameResourceTransaction transaction, IGameResourceModel model);
		CommandError[] GetApplyTransactionsErrors(GameResourceTransaction[] transactions, IGameResourceModel model);
		CommandError[] GetQuestStateErrors(QuestConfig questConfig, QuestStateEnum requestState, IGameResourceModel resModel, IQuestsModel questsModel);
		bool AreQuestConditionsfulfilled(IList<QuestConditionQuest> conditions, IQuestsModel questsModel);
		bool PlayerHasAllResourceGoals(QuestModel quest);
		IList<RequiredResourceViewData> GetRequiredResourceViewData(IList<GameResourceTransaction> transactions);

		BaseGameTransaction[] AddEnergyValue(GameResourceConfig config, int value);
		void SetEnergyValue(int value);

		int GetEnergy();
		int GetNextEnergyIn();
		int GetMaxEnergy();
		int GetBonusEnergy();
		int GetRefillEnergy();
		int GetEnergyFromLastEmptyEnergyAt();
		string ToEnergyInfoString();

		BaseGameTransaction[] AddExperienceValue(GameResourceConfig gameResConfig, int value);
		int GetExperienceForNextLevel(int level);

		int GetRelationshipPointsForLevel(CharacterConfig character, int level);

		LevelAndPoints GetExperienceLevelInfo(int points, int level);

		/// <summary>
		/// All three results come back through out parameters: the new points, the new level and
		/// the level difference.
		/// </summary>
		void CalculateLevelUp(CharacterConfig character, int pointsAfter, out int newPoints, out int newLevel, out int levelDiff);

		/// <summary>
		/// gameResourceType defaults to Any, the -1 kind, so leaving it out applies no single-kind
		/// filter.
		/// </summary>
		void CollectPendingDropItems(bool withClues, GameResourceType gameResourceType = GameResourceType.Any);
		void AddPendingTransaction(GameResourceConfig resource, int amount);
		void AddPendingTransaction(IList<GameResourceTransaction> resources);
		void RemovePendingTransaction(IList<GameResourceTransaction> resources);
		bool HadPendingDropItems { get; }
		bool HasPendingClueOrDiscoveryItem();
		int GetPendingValue(int gameResourceId);
		/// <summary>
		/// Unlike ResetPendingTransactions, this returns the pending entries as a GameResource
		/// list.
		/// </summary>
		IList<GameResource> GetAndResetPendingTransactions();
		void ResetPendingTransactions();
		
		void AddDropItem(IRewardDropItemView item);
		/// <summary>
		/// addingPoints defaults to 0; the result is a float array rather than a single value.
		/// </summary>
		float[] GetDistributedRomanceProgress(CharacterConfig character, int addingPoints = 0);

		bool IsCapReached(GameResourceConfig resource);
	}
}
