using UnityEngine;

namespace FenbeVex.RomanceSystem
{
	/// <summary>
	/// Represents popup data for revive of required item on loss.
	/// </summary>
	public class RomanceCharacterReviveViewData
	{
		/// <summary>
		/// Icon in resource item.
		/// </summary>
		public Sprite reviveSprite;
		/// <summary>
		/// Amount of resources for revive.
		/// </summary>
		public string reviveAmount;
		/// <summary>
		/// Character name
		/// </summary>
		public string engagedCharacterName;
		/// <summary>
		/// Info text below revive button.
		/// </summary>
		public string reviveInfoText;
	}
}
