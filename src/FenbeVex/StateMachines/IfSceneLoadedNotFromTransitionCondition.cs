/*
 * Condition that turns true on scene loads that did not come from a transition. It listens to the
 * scenes manager's load event, and OnCheck always returns false.
 */
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.SceneSystem;
using FenbeVex.StateMachines;

namespace FenbeVex.StateMachines
{
	public class IfSceneLoadedNotFromTransitionCondition : GameCondition
	{
		[Inject]
		private IScenesManager scenesManager;

		protected override string info {
			get {
				return string.Format ("Scene loaded NOT from transition");
			}
		}

		protected override string OnInit ()
		{
			scenesManager.OnSceneLoaded += OnSceneLoadedHandler;
			return null;
		}

		protected override bool OnCheck ()
		{
			return false;
		}

		void OnSceneLoadedHandler (SceneSwitchParams switchParams)
		{
			// Loads from a transition are ignored, and nothing is written.
			if (!switchParams.fromTransition) {
				YieldReturn (true);
			}
		}
	}
}
