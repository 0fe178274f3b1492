/*
 * Writes the location model's CurrentLocationId to a blackboard variable and ends with success at
 * once.
 */
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class GetCurrentLocationIdAction : GameAction
	{
		[BlackboardOnly]
		public BBParameter<string> saveLocationIdAs;

		[Inject]
		LocationModel locationModel;

		protected override string info { get { return "Get Current LocationId as " + saveLocationIdAs; } }

		protected override void OnExecute()
		{
			saveLocationIdAs.value = locationModel.CurrentLocationId;

			EndAction (true);
		}
	}
}
