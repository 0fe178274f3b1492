/*
 * Bot step that chooses a navigation pin through SelectRandom, trying three tiers in turn and
 * succeeding when a pin is chosen. Unlocked quest pins come first, then unlocked outdoor pins,
 * then unlocked indoor pins without a quest. On success it waits an extra second before the usual
 * delay and report.
 */
using FenbeVex.BehaviorTree;
using FenbeVex.LocationSystem;
using FenbeVex.Utilities;
using NodeEditorFramework;
using System.Collections;
using UnityEngine;
using Hollywood.Views.NavigationSystem;

namespace FenbeVex.BotSystem
{
	[Node(false, "Bot/Action/Click Navigation Action")]
	public class BotClickNavigationAction : ActionNode
	{
		protected override IEnumerator RunWithDelay(System.Action<BehaviorState> completeEvent)
		{
			yield return new WaitForSeconds(delay);

			Component result = null;

			NavigationView[] navigatioins = GameObject.FindObjectsOfType<NavigationView>();
			// With no navigation views in the scene, result stays null and the node fails.
			if (navigatioins.Length > 0)
			{
				// Start Questable pins
				NavigationView[] available = navigatioins.FindAll(x => x.HasQuest && x.CurrentState != PinState.Locked).ToArray();
				if (available.Length > 0)
				{
					result = this.SelectRandom(available);
				}
				else
				{
					// Outdoor pins
					available = navigatioins.FindAll(x => x.Location != null && x.Location.outdoor && x.CurrentState != PinState.Locked).ToArray();
					if (available.Length > 0)
					{
						result = this.SelectRandom(available);
					}
					else
					{
						// The third tier reads x.Location.outdoor without a null check; a null
						// location throws, and the catch logs it and leaves result null so the
						// node fails.
						try
						{
							// Indoor pins without find item
							available = navigatioins.FindAll(x => !x.Location.outdoor && !x.HasQuest && x.CurrentState != PinState.Locked).ToArray();
							if (available.Length > 0)
							{
								// If find is the only not locked navigation, try to click lock - to close the popup
								NavigationView[] locked = navigatioins.FindAll(x => x.HasQuest && x.CurrentState == PinState.Locked).ToArray();

								// When any quest pin is locked, the indoor tier picks nothing, so
								// the node fails even though unlocked indoor pins exist.
								if (locked.Length == 0)
								{
									result = this.SelectRandom(available);
								}
							}
						}
						catch (System.NullReferenceException e)
						{
							Debug.Log("Could not find a location in nav menu to go to. " + e.Message);
						}
					}
				}
			}

			if (result != null)
			{
				State = BehaviorState.Succeded;

				// For map to be ready
				yield return new WaitForSeconds(1);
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
