/*
 * Condition comparing the user's romantic interest with a value set on the node itself rather than
 * on the blackboard, so each node checks one fixed interest.
 */
using FenbeVex.IoC;
using FenbeVex.UserSystem;
using FenbeVex.RelationshipSystem;

namespace FenbeVex.StateMachines
{
	public class IfRomanticInterestIdIsCondition : GameCondition
	{
		public RomanticInterest romanticInterest;

		[Inject]
		private UserDataModel userDataModel;

		protected override string info {
			get {
				return "Romantic interest is " + romanticInterest;
			}
		}

		protected override bool OnCheck() {
			return userDataModel.RomanticInterest == romanticInterest;
		}
	}
}
