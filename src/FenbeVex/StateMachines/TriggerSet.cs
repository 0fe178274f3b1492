using NodeCanvas.Framework;
using FenbeVex.StateMachines;
using ParadoxNotion.Design;
using FenbeVex.IoC;
using FenbeVex.Game.StateMachines;

namespace FenbeVex.StateMachines
{
	/// <summary>
	/// Fires when the named trigger is raised through the shared trigger registry.
	/// </summary>
	[Category ("FenbeVex/Misc")]
	public class TriggerSet : ConditionTask
	{

		[RequiredField]
		public BBParameter<string> triggerName;

		[Inject]
		private IStateMachineTriggers triggers;

		protected override string info {
			get {
				return string.Format ("On trigger {0}", triggerName);
			}
		}

		protected override string OnInit ()
		{
			return null;
		}

		protected override void OnEnable ()
		{
			// Registrations are removed after each trigger, so the handler is registered again
			// each time the condition is enabled.
			triggers.SetOnTrigger (triggerName.value, OnTriggerHandler);
		}

		protected override bool OnCheck ()
		{
			return false;
		}

		void OnTriggerHandler ()
		{
			YieldReturn (true);
		}
	}
}
