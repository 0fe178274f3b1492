/*
 * Builds one episode's polaroid on the clue board. It stores the episode's collected, remaining
 * and new clue lists, and spawns a CluePreview for each collected clue across a fixed set of
 * attachment points. The character's front and back faces show only once at least one clue is
 * collected. Between SetClues and Uninit it listens to checkpoint changes, so the new-clue icon
 * hides once no new clue lacks its ClueRevealed checkpoint. ClueView reads the stored lists and
 * the click button to open the detail popup.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.IoC;
using System.Collections.Generic;
using FenbeVex.QuestEngine;
using FenbeVex.Utilities;
using FenbeVex.CheckpointSystem;

using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Game.Clues;

namespace Hollywood.Views.ClueView
{
	public class CluePolaroidWidget : UIView
	{
		[SerializeField]
		private Transform newClueIcon;

		[SerializeField]
		private Transform nextIcon;

		[SerializeField]
		private StandardText characterName;

		[SerializeField]
		private Transform characterDisabledMask;

		[SerializeField]
		private Image characterImage;

		[SerializeField]
		private Image clueImage;

		[SerializeField]
		private Button clickButton;

		[SerializeField]
		private Transform front;

		[SerializeField]
		private Transform back;

		[SerializeField]
		private Transform[] cluePreviewAttachmentPoints;

		[SerializeField]
		private CluePreview cluePreviewPrefab;

		[Inject]
		private ICheckpointModel checkpoints;

		public EpisodeConfig Episode { get; private set; }
		public bool IsCharacterEnabled { get; private set; }

		public IList<ClueConfig> CollectedClues { get; private set; }
		public IList<ClueConfig> RemainingClues { get; private set; }
		public IList<ClueConfig> NewClues { get; private set; }

		public override void Init()
		{
			base.Init();

		}

		/// <summary>
		/// Does nothing when there are no new clues. Otherwise the icon stays on while any new clue
		/// still has no ClueRevealed checkpoint.
		/// </summary>
		private void OnCheckpointChangedHandler(CheckpointVO v)
		{
			if(NewClues.Count > 0){
			newClueIcon.gameObject.SetActive(NewClues.Contains(x=>!checkpoints.HasCheckpoint($"ClueRevealed_{x.id}")));
			}
		}

		public void SetClues(IList<ClueConfig> collectedClues, IList<ClueConfig> remainingClues, IList<ClueConfig> newClues, EpisodeConfig episode)
		{
			// The lists are stored before the subscription below, because the handler reads
			// NewClues.
			this.CollectedClues = collectedClues;
			this.RemainingClues = remainingClues;
			this.NewClues = newClues;
			this.Episode = episode;
			// A character counts as enabled once any clue is collected. This flag drives the name,
			// the front and back faces, and the character flag passed to the detail popup.
			this.IsCharacterEnabled = collectedClues.Count > 0;

			 checkpoints.OnCheckpointChanged += OnCheckpointChangedHandler;

			characterDisabledMask.gameObject.SetActive(false);

			var index = 0;
			foreach (var clue in collectedClues)
			{
				// Clues wrap around the attachment points. With 3 points, the fourth and fifth
				// clues go to points 0 and 1 again.
				var attachmentPoint = cluePreviewAttachmentPoints[index];
				var isNew = newClues.Contains(clue);
				var clueWidget = Instantiate(cluePreviewPrefab, attachmentPoint, false);

				clueWidget.InjectMono();
				// Each preview is injected before Init and SetData, because SetData may subscribe
				// to the injected checkpoint model.
				clueWidget.Init();
				clueWidget.SetData(clue, isNew);
				index = (index + 1)%cluePreviewAttachmentPoints.Length;
			}

			if (episode != null)
			{
				characterImage.sprite = episode.mainSprite;
				if (IsCharacterEnabled)
				{
					characterName.TextKey = episode.episodeName;
				}
				else
				{
					characterName.text = string.Empty;
				}
				clueImage.gameObject.SetActive(false);
			}
			else
			{
				characterImage.sprite = null;
			}

			front.gameObject.SetActive(IsCharacterEnabled);
			back.gameObject.SetActive(IsCharacterEnabled);

			if (collectedClues.Count > 0)
			{
				// The disabled mask shows only when some clues were collected and none remain.
				characterDisabledMask.gameObject.SetActive(remainingClues.Count == 0);
				newClueIcon.gameObject.SetActive(newClues.Count > 0);
			}
			else
			{
				newClueIcon.gameObject.SetActive(false);
			}
			nextIcon.gameObject.SetActive(false);
		}


		public Sprite ClueImage
		{
			set { clueImage.sprite = value; }
		}

		public Button ClickButton
		{
			get { return clickButton; }
		}

		public override void Uninit()
		{
			base.Uninit();
			 // Removes the checkpoint subscription that SetClues added.
			 checkpoints.OnCheckpointChanged -= OnCheckpointChangedHandler;
			clickButton.onClick.RemoveAllListeners();
		}
	}
}
