/*
 * Builds a list of character entries under an anchor and reports which character the player picks.
 * Init clears the anchor and creates one view per configured character, ordered by relationship
 * view order, and subscribes to each view's selection. A selection is forwarded as
 * OnCharacterSelected with the character's config. Enabling or disabling the view asks the global
 * view model to update the tutorial. Uninit drops all outside subscribers, unsubscribes from each
 * view and empties the list.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.Sidebar.Quests
{
	public class QuestSidebarGrindQuestCharacterSelectorView : UIView
	{
		[SerializeField] private QuestSidebarGrindQuestCharacterView characterViewPrefab;
		[SerializeField] private CharacterConfig[] characters;
		[SerializeField] private Transform characterViewAnchor;
		[SerializeField] private StandardText title;

		public event Action<CharacterConfig> OnCharacterSelected;
		public IList<QuestSidebarGrindQuestCharacterView> characterViews;

		[Inject] private GlobalViewModel globalViewModel;

		public override void Init()
		{
			base.Init();

			// Clears views from an earlier Init so repeated calls do not stack entries.
			characterViewAnchor.RemoveChildren();

			characterViews = new List<QuestSidebarGrindQuestCharacterView>();

			// Sorts a copy so the serialized array keeps its order. For example, orders 3, 1, 2
			// become 1, 2, 3. List.Sort is not stable, so characters with equal orders may swap
			// places.
			var sortedCharacters = new List<CharacterConfig>(characters);

			sortedCharacters.Sort((CharacterConfig a, CharacterConfig b) => { return a.relationshipViewOrder.CompareTo(b.relationshipViewOrder); });

			foreach (var character in sortedCharacters)
			{
				var characterView = Instantiate(characterViewPrefab, characterViewAnchor, false);
				characterView.InjectMono();
				characterView.Init();

				characterView.Data = character;

				characterView.OnCharacterSelected += OnCharacterSelectedHandler;

				characterViews.Add(characterView);
			}
		}

		/// <summary>
		/// The tutorial is refreshed both when the view appears and when it hides.
		/// </summary>
		private void OnEnable()
		{
			if (globalViewModel != null)
			{
				globalViewModel.DispatchOnUpdateTutorial();
			}
		}

		private void OnDisable()
		{
			if (globalViewModel != null)
			{
				globalViewModel.DispatchOnUpdateTutorial();
			}
		}

		public void UpdateView()
		{
			characterViews.ForEach((x) =>
			{
				x.UpdateView();
			});
		}

		private void OnCharacterSelectedHandler(QuestSidebarGrindQuestCharacterView item)
		{
			OnCharacterSelected.Dispatch(item.Data);
		}

		public override void Uninit()
		{
			base.Uninit();

			// Removes every outside subscriber, not only the ones added by this view.
			OnCharacterSelected = null;

			foreach (var item in characterViews)
			{
				item.OnCharacterSelected -= OnCharacterSelectedHandler;
				item.Uninit();
			}
			characterViews.Clear();
		}
	}
}
