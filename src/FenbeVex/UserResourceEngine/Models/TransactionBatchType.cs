/*
 * Kinds a transaction can be applied as; IResourceUtils.ApplyTransaction takes one with each
 * transaction.
 */
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;

namespace FenbeVex.UserResourceEngine.Models
{
	public enum TransactionBatchType
	{
		InGame,
		Purchase,
		Pending,
		PendingApply,
		InGameWithoutDropItem
	}
}
