/*
 * Sets the quest's current location id in the injected LocationModel to a scene name, writing it
 * only when the value differs, and reports through ShouldFlush whether a write happened.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;

namespace FenbeVex.Controllers.Commands
{
	public class QuestSetLastSceneCommand : Command
	{
		[Inject]
		private LocationModel locationModel;
		private string lastSceneName;
		/// <summary>
		/// Stays false until Execute actually writes a new id, so ShouldFlush is false for an empty
		/// name or an unchanged id.
		/// </summary>
		private bool modelChanged = false;

		public QuestSetLastSceneCommand(string lastSceneName)
		{
			this.lastSceneName = lastSceneName;
		}

		public override CommandResult Execute()
		{
			if(!string.IsNullOrEmpty(lastSceneName)) {
				modelChanged = locationModel.QuestCurrentLocationId != lastSceneName;

				if(modelChanged) {
					locationModel.QuestCurrentLocationId = lastSceneName;
				}

				return new CommandResult(true, modelChanged);
			}
			else {
				return new CommandResult(false, false);
			}
		}

		public override bool ShouldFlush {
			get {
				return modelChanged;
			}
		}
	}
}
