/*
 * Bot step that presses quest buttons: an active start-quest button is clicked first, and only
 * when none exists are dialog buttons tried. Repeatable quests it has pressed are remembered so
 * they are not pressed again, and that memory is cleared whenever the injected story model raises
 * OnEpisodeChanged.
 */
using FenbeVex.BehaviorTree;
using FenbeVex.QuestEngine.Models;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using NodeEditorFramework;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Hollywood.Views.QuestsViews;

namespace FenbeVex.BotSystem
{
	[Node(false, "Bot/Action/Click Dialog Button Action")]
	public class BotClickDialogButtonAction : ActionNode
	{
		/// <summary>
		/// Must be injected before Init runs, since Init subscribes to it.
		/// </summary>
		[Inject]
		IStoryQuestsModel storyQuestsModel;

		/// <summary>
		/// Holds the repeatable quests already clicked in the current episode; created in Init, so
		/// RunWithDelay depends on Init having run.
		/// </summary>
		List<QuestModel> lastDialogButtonsClicked;

		public override void Init()
		{
			base.Init();

			lastDialogButtonsClicked = new List<QuestModel>();
			storyQuestsModel.OnEpisodeChanged += OnEpisodeChanged;
		}

		void OnEpisodeChanged()
		{
			lastDialogButtonsClicked.Clear();
		}

		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			// Wait some seconds, to make user experience better
			yield return new WaitForSeconds(delay);

			Component result = null;

			StartQuestButtonView[] startQuestButtonViews = GameObject.FindObjectsOfType<StartQuestButtonView>();
			foreach (var startQuestButtonView in startQuestButtonViews)
			{
				if (startQuestButtonView.isActiveAndEnabled)
				{
					startQuestButtonView.OnClick();
					result = startQuestButtonView;
					// Only the first active start-quest button is clicked.
					break;
				}
			}

			if (result == null)
			{
				DialogButtonView[] dialogButtonViews = GameObject.FindObjectsOfType<DialogButtonView>();

				// This loop has no break, so every active button whose quest is not remembered is
				// clicked in the same pass and result keeps the last one.
				foreach (var dialogButtonView in dialogButtonViews)
				{
					if (dialogButtonView.isActiveAndEnabled)
					{
						QuestModel thisDialogButtonQuest = dialogButtonView.Quest;

						if (!lastDialogButtonsClicked.Contains(thisDialogButtonQuest))
						{
							dialogButtonView.OnClick();
							// Only repeatable quests are remembered; others, and buttons with no
							// quest, stay clickable on later runs.
							if (dialogButtonView.Quest != null && dialogButtonView.Quest.config.type == FenbeVex.QuestEngine.Configs.QuestTypeEnum.Repeatable)
							{
								lastDialogButtonsClicked.Add(thisDialogButtonQuest);
							}
							result = dialogButtonView;
						}
					}
				}
			}

			if (result != null)
			{
				State = BehaviorState.Succeded;
			}
			else
			{
				// Loading elements has passed but failed. Failed.
				State = BehaviorState.Failed;
			}

			yield return new WaitForSeconds(delay);

			completeEvent.Dispatch(State);
		}
	}
}
