/*
 * Builds character views through the base collection and, as each item is set up, relays that
 * item's button click as itemClickEvent carrying the item's index.
 */
using FenbeVex.UI;
using FenbeVex.Utilities;
using System;

namespace FenbeVex.GestureSystem
{
	public class GestureCharacterViewCollection : ViewCollection<GestureCharacterViewData, GestureCharacterView>
	{
		#region Public events
		public event Action<int> itemClickEvent;
		#endregion

		#region Private methods
		protected override void InitItem (int index, GestureCharacterView item)
		{
			item.OnClick += () =>
			{
				itemClickEvent.Dispatch (index);
			};
		}
		#endregion
	}
}
