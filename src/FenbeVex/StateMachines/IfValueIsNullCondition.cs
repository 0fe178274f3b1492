/*
 * Condition that passes when a blackboard variable of any type currently holds null.
 */
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class IfValueIsNullCondition : GameCondition
	{
		[BlackboardOnly]
		public BBParameter<object> obj;

		protected override string info {
			get {
				return string.Format ("Value is null " + obj);
			}
		}

		protected override bool OnCheck ()
		{
			return obj.value == null;
		}
	}
}
