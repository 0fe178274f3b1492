/*
 * Bot step that alternates between opening the map and failing. numberOfClicks, reset in Init,
 * counts clicks since the last reset.
 */
using FenbeVex.BehaviorTree;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using NodeEditorFramework;
using System.Collections;
using UnityEngine;

namespace FenbeVex.BotSystem
{
	[Node(false, "Bot/Action/Click Map Action")]
	public class BotClickMapAction : ActionNode
	{
		int numberOfClicks;

		public override void Init()
		{
			base.Init();

			numberOfClicks = 0;
		}

		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			yield return new WaitForSeconds(delay);

			GameObject result = null;

			// Trace: the first run clicks and sets the count to 1; the next run takes the else
			// branch, resets it to 0 and fails; the third clicks again.
			if (numberOfClicks < 1)
			{
				GameObject mapButton = GameObject.Find("MapButton");

				if (mapButton != null)
				{
					// A parent with zero or negative x scale counts as hidden; the node then fails
					// without counting a click.
					if (mapButton.transform.parent.localScale.x > 0)
					{
						this.SimulateOnClick(mapButton);
						numberOfClicks++;
						result = mapButton;
					}
				}
			}
			else
			{
				numberOfClicks = 0;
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
