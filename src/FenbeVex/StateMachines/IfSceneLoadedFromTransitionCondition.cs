/*
 * Condition that turns true when a scene load comes from a transition in the chosen conversation.
 * It also writes into a blackboard bool whether that happened. It listens to the scenes manager's
 * load event from OnInit, and OnCheck always returns false.
 */
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.LocationSystem;
using FenbeVex.SceneSystem;
using NodeCanvas.Framework;

namespace FenbeVex.StateMachines
{
	public class IfSceneLoadedFromTransitionCondition : GameCondition
	{
		[BlackboardOnly]
		public BBParameter<Conversation> conversation;
		[BlackboardOnly]
		public BBParameter<bool> saveFromTransitionAs;
		[Inject]
		private IScenesManager scenesManager;

		protected override string	info {
			get {
				return string.Format ("Scene loaded from transition in " + conversation + " and save as " + saveFromTransitionAs);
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
			// Once the owning agent is gone, the handler unsubscribes itself and does nothing
			// else.
			if (!ownerAgent) {
				scenesManager.OnSceneLoaded -= OnSceneLoadedHandler;
				return;
			}
			// The flag is cleared on every load, so a load without a transition or from another
			// conversation leaves it false.
			saveFromTransitionAs.value = false;
			if (switchParams.fromTransition && switchParams.conversation == conversation.value) {
				saveFromTransitionAs.value = true;
				YieldReturn (true);
			}
		}
	}
}
