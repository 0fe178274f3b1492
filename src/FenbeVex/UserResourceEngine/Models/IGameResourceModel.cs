/*
 * Declares the model that holds the player's resource values, which are read and changed by
 * integer resource id. Level-up details are kept as settable properties. OnTransactionApplied
 * passes out a TransactionBatch, and DispatchModelChanged takes one as its argument.
 * GameResourceConditionComparison names the five comparisons a resource condition can use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.UserResourceEngine.Models
{
	public enum GameResourceConditionComparison
	{
		Less,
		LessOrEquals,
		Greater,
		GreaterOrEquals,
		Equals
	}

    public interface IGameResourceModel
    {
		int GetCurrentValue(int id);

		string RelationshipLeveledUpCharacterId { get; set; }
		int RelationshipLeveledUpAmount { get; set; }
		int NewRelationshipLevel { get; set; }
		int XpLeveledUpAmount { get; set; }
		int CareerLeveledUpAmount { get; set; }
		int CareerLeveledUpConfig { get; set; }

		GameResourceVO FindOrCreateUserGameResource(int id);
		void SetValue(int id, int value);
		void AddValue(int id, int value);

		/// <summary>
		/// Takes the same TransactionBatch type that OnTransactionApplied carries.
		/// </summary>
		void DispatchModelChanged(TransactionBatch transaction);

		event Action<TransactionBatch> OnTransactionApplied;

		IList<int> GetPresentResourcesId();
	}
}
