/*
 * Event-driven condition that turns true on any scene load the scenes manager reports. It
 * subscribes in OnInit, and because OnCheck returns false it never passes between loads.
 */
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.SceneSystem;

namespace FenbeVex.StateMachines
{
	public class IfSceneLoadedCondition : GameCondition
	{
		[Inject]
		private IScenesManager scenesManager;

		protected override string info {
			get {
				return string.Format ("Scene loaded");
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
			YieldReturn (true);
		}
	}
}
