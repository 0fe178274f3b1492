/*
 * Bot step that clicks the button of the dialog view when one is present and active, succeeding
 * only then. It waits delay seconds before looking and again before reporting.
 */
using FenbeVex.BehaviorTree;
using FenbeVex.Utilities;
using NodeEditorFramework;
using System.Collections;
using UnityEngine;
using Hollywood.Views.DialogSystemViews;

namespace FenbeVex.BotSystem
{
	[Node(false, "Bot/Action/Click Dialog Action")]
	public class BotClickDialogAction : ActionNode
	{
		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			yield return new WaitForSeconds(delay);

			Component result = null;

			// Only one DialogView is fetched, so other dialogs in the scene are never tried.
			DialogView dialogView = GameObject.FindObjectOfType<DialogView>();

			if (dialogView != null)
			{
				// An inactive or disabled dialog leaves result null, so the node fails.
				if (dialogView.isActiveAndEnabled && dialogView.gameObject.activeInHierarchy)
				{
					this.SimulateOnClick(dialogView.button.gameObject);
					result = dialogView;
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
