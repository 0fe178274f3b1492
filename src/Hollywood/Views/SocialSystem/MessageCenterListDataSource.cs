/*
 * Turns a list of view models into list items for a list view. Each model is wrapped once, at
 * construction. Count and GetItem read currentData, which starts as that same list, and Update
 * only raises OnUpdate so listeners can refresh.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Controls.ListView;
using FenbeVex.Utilities;

namespace Hollywood.Views.SocialSystem
{
	public class MessageCenterListDataSource : IMZListViewDataSource<MessageCenterListData>
	{
		public event Action OnUpdate;

		private readonly IList<MessageCenterListData> data;
		private IList<MessageCenterListData> currentData;

		private bool isSelectionEnabled;

		/// <summary>
		/// Items are copied into a new list, so adding to or removing from viewModels later does
		/// not change this source. The model objects themselves are shared.
		/// </summary>
		public MessageCenterListDataSource(IList<MessageCenterItemViewModel> viewModels)
		{
			data = new List<MessageCenterListData>();
			foreach (var viewModel in viewModels)
			{
				data.Add(new MessageCenterListData(viewModel));
			}
			currentData = data;
		}

		public int Count => currentData.Count;

		/// <summary>
		/// The index must be from 0 to Count - 1; the list throws otherwise.
		/// </summary>
		public MessageCenterListData GetItem(int index)
		{
			return currentData[index];
		}

		public void Update()
		{
			OnUpdate.Dispatch();
		}
	}
}
