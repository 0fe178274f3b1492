/*
 * Fills a popup with one episode's clue history. It shows a header naming the character, one
 * detail widget per collected clue and, when clues remain, one teaser widget for the next clue.
 * Init must run before SetData, because Init empties the scroll content that SetData then refills.
 * After filling, the list is scrolled to its bottom one frame later.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.Controller;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.Utilities;
using FenbeVex.CheckpointSystem;

using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Game.Clues;

namespace Hollywood.Views.ClueView
{
	public class ClueDetailView : PopupView, IClueDetailView
	{
		[SerializeField]
		private Button closeButton;

		[SerializeField]
		private StandardText descriptionText;

		[SerializeField]
		private StandardText characterName;

		[SerializeField]
		private Image characterImage;

		[SerializeField]
		private Image disabledImage;

		[SerializeField]
		private RectTransform scrollView;

		[SerializeField]
		private ScrollRect scrollRect;

		[SerializeField]
		private ClueDetailWidget detailWidget;

		[Inject]
		private IQuestCollectionConfig quests;

		public override void Init()
		{
			base.Init();
			// Removes whatever children the scroll content already holds, so the list shows only
			// the widgets that SetData creates.
			scrollView.transform.RemoveChildren();

			closeButton.onClick.AddListener(Hide);
		}

		public void SetData(EpisodeConfig episode, IList<ClueConfig> collectedClues, IList<ClueConfig> remainingClues, bool characterDisabled)
		{
			// A disabled character gets a placeholder name key and an empty description, but it
			// still shows the episode's main sprite.
			if (characterDisabled)
			{
				characterName.TextKey = "clue.unknown_character";
				descriptionText.text = string.Empty;
			}
			else
			{
				characterName.TextKey = episode.episodeName;
				descriptionText.TextKey = episode.description;
			}
			characterImage.sprite = episode.mainSprite;

			disabledImage.gameObject.SetActive(false);

			foreach (var clue in collectedClues)
			{
				var detailWidget = Instantiate(this.detailWidget, scrollView, false);
				detailWidget.InjectMono();

				detailWidget.SetData(clue, false);
			}
			// Only the first remaining clue appears, as a teaser. With no clues remaining, no
			// extra widget is added.
			if (remainingClues.Count > 0)
			{
				var detailWidget = Instantiate(this.detailWidget, scrollView, false);
				detailWidget.InjectMono();
				var nextClue = remainingClues.First();
				detailWidget.SetData(nextClue, true);
			}

			CoroutineExecutor.StartCoroutine(UpdateScroll());
		}

		private IEnumerator UpdateScroll()
		{
			// Waiting one frame lets the widgets added in SetData take part in layout before the
			// list is moved. A vertical position of 0 is the bottom of a ScrollRect.
			yield return null;
			scrollRect.verticalNormalizedPosition = 0;
		}

		public override void Uninit()
		{
			base.Uninit();

			closeButton.onClick.RemoveAllListeners();
		}
	}
}
