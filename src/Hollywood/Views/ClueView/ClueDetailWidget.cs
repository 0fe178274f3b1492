/*
 * Shows one clue card inside the clue detail popup, in one of two modes. A collected clue shows
 * its name, description and image. A teaser for the next clue shows fixed text keys and has its
 * front face hidden. A collected clue with no ClueRevealed checkpoint yet plays a reveal animation
 * on its first click and records the reveal through a command. Otherwise the card is set straight
 * to its revealed state.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Controller;
using FenbeVex.Utilities;
using FenbeVex.UI;
using FenbeVex.Localization;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.CheckpointSystem;
using FenbeVex.Game.Clues;

namespace Hollywood.Views.ClueView
{
	public class ClueDetailWidget : UIView
	{
		[SerializeField]
		private StandardText header;

		[SerializeField]
		private StandardText description;

		[SerializeField]
		private StandardText buttonText;

		[SerializeField]
		private ExtendedButton showMeButton;

		[SerializeField]
		private Image characterImage;

		[SerializeField]
		private Image clueImage;

		[SerializeField]
		private Image nextClueImage;

		[SerializeField]
		private StandardText label;

		[SerializeField]
		private Transform front;

		[SerializeField]
		private Animator animator;

		[Inject]
		private ICheckpointModel checkpoints;

		[Inject]
		private ICommandExecutor commandExecutor;
		public void SetData(ClueConfig clueConfig, bool nextClue)
		{
			if (!nextClue)
			{
				header.TextKey = clueConfig.resourceName;
				description.TextKey = clueConfig.description;
				clueImage.sprite = nextClueImage.sprite = clueConfig.sprite;
				characterImage.gameObject.SetActive(false);
				label.TextKey = clueConfig.resourceName;
				// The checkpoint key is built from the clue id, so id 7 gives ClueRevealed_7. Only
				// the returned flag is used here, not the out value.
				var wasVisited = checkpoints.Get($"ClueRevealed_{clueConfig.id}", out var v);
				if (!wasVisited)
				{
					animator.SetTrigger("ClueAvailable");
					// The handler first removes all listeners, including itself, so the
					// mark-as-seen command runs at most once per card even if the card is clicked
					// again.
					button.onClick.AddListener(() =>
					{
						button.onClick.RemoveAllListeners();
						var command = new MarkCluesAsSeenCommand(checkpoints, new[] { clueConfig });
						command.Inject();
						commandExecutor.Execute(command);
						animator.SetTrigger("OnClick");
					});
				}
				else
				{
					animator.SetTrigger("ClueRevealed");
					animator.enabled = false;
				}
			}
			else
			{
				header.TextKey = "clue_detail_widget.next_clue";
				description.TextKey = "clue_detail_widget.continue_story";
				// Both the key and the text are cleared, so the label shows nothing in teaser
				// mode.
				label.TextKey = string.Empty;
				label.text = string.Empty;
				nextClueImage.sprite = clueConfig.sprite;
				animator.SetTrigger("ClueRevealed");
				animator.enabled = false;
				front.gameObject.SetActive(false);
			}
			// These lines run in both modes, so the character image and the show-me button are
			// never visible on this card.
			characterImage.gameObject.SetActive(false);
			showMeButton.gameObject.SetActive(false);
		}

		public override void Uninit()
		{
			base.Uninit();
			button.onClick.RemoveAllListeners();
		}
	}
}
