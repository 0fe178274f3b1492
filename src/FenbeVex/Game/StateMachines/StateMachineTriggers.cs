using System;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.UserSystem;
using FenbeVex.LocationSystem;
using FenbeVex.Controller;
using FenbeVex.Utilities;

namespace FenbeVex.Game.StateMachines
{
	/// <summary>
	/// Named one-shot triggers: handlers pile up per name and are all dropped after one firing.
	/// </summary>
	public class StateMachineTriggers: IStateMachineTriggers
	{
		private Dictionary<string, Action> triggers = new Dictionary<string, Action>();

		public StateMachineTriggers()
		{
		}

		public void SetOnTrigger(string triggerName, Action action)
		{
			Action trigger;
			if (triggers.TryGetValue (triggerName, out trigger)) {
				// Delegates are immutable, so the combined delegate must be written back below.
				trigger += action;
			}
			else {
				trigger = action;
			}
			triggers[triggerName] = trigger;
		}

		public void Trigger (string triggerName)
		{
			Action action;
			// Unknown names or already fired triggers are ignored.
			if (!triggers.TryGetValue (triggerName, out action)) {
				return;
			}
			// Removed before dispatch, so listeners must register again to hear the next firing,
			// and a handler that does so while it runs is kept for it.
			ResetTrigger(triggerName);
			action.Dispatch ();
		}

		public void ResetTrigger(string triggerName)
		{
			triggers.Remove (triggerName);
		}
	}
}
