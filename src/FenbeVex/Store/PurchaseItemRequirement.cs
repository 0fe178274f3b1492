/*
 * Serializable pairing of a game resource config with an integer value.
 */
using System;
using FenbeVex.AssetLoadingSystem;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.Store
{
		[Serializable]
		public class PurchaseItemRequirement
	{
		public GameResourceConfig config;
		public int value;
	}
}
