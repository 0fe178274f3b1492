/*
 * Bot step that, while a MapView exists, chooses a location pin through SelectRandom in two tiers
 * and succeeds when a pin is chosen. Pins whose quest is ready come first; pins without a quest
 * are the fallback.
 */
using FenbeVex.BehaviorTree;
using FenbeVex.IoC;
using FenbeVex.MapSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.Utilities;
using NodeEditorFramework;
using System.Collections;
using UnityEngine;
using Hollywood.Views.MapViews;
using Hollywood.Views.QuestsViews;

namespace FenbeVex.BotSystem
{
	[Node(false, "Bot/Action/Click Map Location Action")]
	public class BotClickMapLocationAction : ActionNode
	{
		/// <summary>
		/// Passed to IsWaitTimerOver so a pin's quest counts only once its wait has passed.
		/// </summary>
		[Inject]
		ITimeProvider timeProvider;

		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			yield return new WaitForSeconds(delay);

			Component result = null;

			MapView mapView = GameObject.FindObjectOfType<MapView>();

			// With no map open the node fails without searching pins.
			if (mapView != null)
			{
				LocationPinView[] locationPinViews = GameObject.FindObjectsOfType<LocationPinView>();

				// First tier: active, unlocked pins whose quest exists and whose wait timer is
				// over.
				LocationPinView[] available = locationPinViews.FindAll(x => x.isActiveAndEnabled && x.HasQuest && x.MyQyest != null && !x.Locked && x.MyQyest.IsWaitTimerOver(timeProvider)).ToArray();

				if (available.Length > 0)
				{
					result = this.SelectRandom(available);
				}
				else
				{
					// Fallback: any active pin without a quest, locked or not.
					available = locationPinViews.FindAll(x => x.isActiveAndEnabled && !x.HasQuest).ToArray();
					if (available.Length > 0)
					{
						result = this.SelectRandom(available);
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
