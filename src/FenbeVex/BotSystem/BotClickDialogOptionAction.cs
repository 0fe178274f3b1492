/*
 * Bot step that picks one dialog option at random and clicks it if it is active and enabled;
 * otherwise it fails without trying another option. It waits delay seconds before and after.
 */
using FenbeVex.BehaviorTree;
using FenbeVex.Utilities;
using NodeEditorFramework;
using System.Collections;
using UnityEngine;
using Hollywood.Views.DialogSystemViews;

namespace FenbeVex.BotSystem
{
	[Node(false, "Bot/Action/Click Dialog Option Action")]
	public class BotClickDialogOptionAction : ActionNode
	{
		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			yield return new WaitForSeconds(delay);

			Component result = null;


			DialogOptionView[] uiViews = GameObject.FindObjectsOfType<DialogOptionView>();
			// The integer Random.Range excludes its upper bound, so with four options the index is
			// 0 to 3.
			var random = Random.Range(0, uiViews.Length);
			// With no options the loop never runs and the node fails.
			for (int i = 0; i < uiViews.Length; i++)
			{
				if (random == i)
				{
					DialogOptionView dialogOptionView = uiViews[i];
					if (dialogOptionView.Active && dialogOptionView.isActiveAndEnabled)
					{
						dialogOptionView.OnClick();
						result = dialogOptionView;
						break;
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
