/*
 * Base view for scene objects. Init subscribes to the injected scene manager's mode-change event
 * and clears IsDestroyed. OnDestroy sets IsDestroyed and unsubscribes. Subclasses override
 * HandlerOnSceneModeChanged and can read currentLocation.
 */
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.LocationSystem;

namespace FenbeVex.SceneSystem
{
	public class BaseSceneObject :
		UIView
	{
		[Inject]
		IScenesManager sceneManager;

		public bool IsDestroyed
		{
			get; private set;
		}

		protected LocationConfig currentLocation;

		public override void Init()
		{
			base.Init();
			sceneManager.OnSceneModeChanged += HandlerOnSceneModeChanged;

			IsDestroyed = false;
		}

		public virtual void SetLocationConfig(LocationConfig location)
		{
			currentLocation = location;
		}

		protected virtual void HandlerOnSceneModeChanged(SceneMode sceneMode)
		{}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			IsDestroyed = true;

			// The null check lets destruction go ahead when no manager was set.
			if (sceneManager != null) {
				sceneManager.OnSceneModeChanged -= HandlerOnSceneModeChanged;
			}
		}
	}
}
