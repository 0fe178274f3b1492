/*
 * Bot step that gathers every DoorView in the scene, drops one excluded location by name, hands
 * the rest to SelectRandom, and succeeds when that returns a component. It waits delay seconds
 * before the search and again before reporting.
 */
using FenbeVex.BehaviorTree;
using FenbeVex.Utilities;
using NodeEditorFramework;
using System.Collections;
using UnityEngine;
using Hollywood.Views.LocationSystem;

namespace FenbeVex.BotSystem
{
	[Node(false, "Bot/Action/Click Any Door Action")]
	public class BotClickAnyDoorAction : ActionNode
	{
		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			yield return new WaitForSeconds(delay);

			Component result = null;

			DoorView[] doors = GameObject.FindObjectsOfType<DoorView>();

			//Do not tap the fake park door - empty scene
			doors = doors.FindAll(x => x.Location != null && x.Location.name != "WisteriaLaneCDS_FakePark").ToArray();
			if (doors.Length > 0)
			{
				result = this.SelectRandom(doors);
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
