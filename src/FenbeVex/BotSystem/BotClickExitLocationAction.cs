/*
 * Bot step that looks up the object named ExitButton and, when it is active in the hierarchy,
 * simulates a click on it, waits an extra second and succeeds; otherwise it fails. Delays wrap the
 * lookup and the report.
 */
using FenbeVex.BehaviorTree;
using FenbeVex.Utilities;
using NodeEditorFramework;
using System.Collections;
using UnityEngine;

namespace FenbeVex.BotSystem
{
	[Node(false, "Bot/Action/Click Exit Location Action")]
	public class BotClickExitLocationAction : ActionNode
	{
		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			yield return new WaitForSeconds(delay);

			GameObject result = null;

			// The lookup goes by object name, so renaming the button in the scene makes this node
			// fail.
			GameObject exitButton = GameObject.Find("ExitButton");
			if (exitButton != null && exitButton.activeInHierarchy)
			{
				this.SimulateOnClick(exitButton);
				result = exitButton;
				// Toload next new location
				yield return new WaitForSeconds(1);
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
