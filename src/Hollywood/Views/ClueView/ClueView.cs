/*
 * Clue board popup. SetData turns every CluePlaceholder under the view into a CluePolaroidWidget
 * at the same position, fills each widget from the view model by episode, then destroys the
 * placeholders. Clicking a polaroid that has collected clues opens the clue detail popup for that
 * episode. Uninit must run after SetData, because it walks the widget array that SetData builds.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.IoC;
using FenbeVex.Controller;
using FenbeVex.Utilities;
using FenbeVex.Localization;
using FenbeVex.CheckpointSystem;
using FenbeVex.Game.Clues;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Core.UI;

namespace Hollywood.Views.ClueView
{
	public class ClueView : PopupView, IClueView
	{
		[SerializeField]
		private Transform clueParent;

		[Inject]
		private PopUpManager popUpManager;

		[Inject]
		private IWidgetManager widgetManager;

		private CluePolaroidWidget[] characterWidgets;

		public override void Init()
		{
			base.Init();
			headerText.TextKey = "clueview.title";
		}

		public override void Uninit()
		{
			base.Uninit();
			okButton.onClick.RemoveAllListeners();
			foreach (var w in characterWidgets)
			{
				w.Uninit();
			}
		}

		private void OnClueSelected(CluePolaroidWidget widget)
		{
			// instantiate pop up
			var detailView = popUpManager.Show<IClueDetailView>(null, true, false, false, true);
			// The detail popup's characterDisabled flag is the inverse of the widget's
			// IsCharacterEnabled.
			detailView.SetData(widget.Episode, widget.CollectedClues, widget.RemainingClues, !widget.IsCharacterEnabled);
		}

		public void SetData(IClueViewModel clueViewModel)
		{
			var placeholders = gameObject.GetComponentsInChildren<CluePlaceholder>();
			
			// A placeholder without an episode still gets a widget, but that widget gets no data
			// and no click handler.
			characterWidgets = placeholders.Select(x =>
			{
				var clueWidget = widgetManager.Show<CluePolaroidWidget>(clueParent, false);
				if (x.Episode != null)
				{
					clueWidget.name = x.Episode.episodeName + "_ClueWidget";
					// The position is copied here, before the placeholders are destroyed below.
					clueWidget.transform.position = x.transform.position;

					clueWidget.SetClues(
						clueViewModel.GetCollectedCluesFor(x.Episode),
						clueViewModel.GetRemainingCluesFor(x.Episode),
						clueViewModel.GetNewCollectedCluesFor(x.Episode),
						x.Episode);

					if (clueWidget.CollectedClues.Count > 0)
					{
						clueWidget.ClickButton.onClick.AddListener(() => OnClueSelected(clueWidget));
					}
				}
				return clueWidget;
			}).ToArray();


			placeholders.ForEach(x => Destroy(x.gameObject));
			// Without this listener, the OK button would not close the board; Uninit removes it
			// again.
			okButton.onClick.AddListener(Hide);
		}
	}
}
