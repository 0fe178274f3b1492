/*
 * Keeps a set of screen items in one shared visibility state: while visible, each registered item
 * is restored, and otherwise it is deactivated. When one item activates, every other item is
 * deactivated and the state switches to hidden, so items registered afterwards start deactivated.
 * When a new scene starts loading, all items are unsubscribed and forgotten, and the state resets
 * to visible.
 */
namespace FenbeVex.Common
{
	using System;
	using System.Collections.Generic;
	using IoC;
	using SceneSystem;

	public class ActivationHelper : IActivatioHelper
	{
		private readonly ICollection<IActivatableScreenItem> buttons = new HashSet<IActivatableScreenItem>();

		private bool visible = true;
		private bool initilized;

		[Inject] private IScenesManager scenesManager = null;

		public ActivationHelper()
		{
		}

		/// <summary>
		/// Subscribes to scene loading lazily and only once, on first registration.
		/// </summary>
		private void Init()
		{
			if (this.initilized)
			{
				return;
			}

			this.initilized = true;
			this.scenesManager.OnStartedLoadingScene += this.ScenesManagerOnOnStartedLoadingScene;
		}

		public void RegisterButton(IActivatableScreenItem button)
		{
			this.Init();
			if (button == null)
			{
				throw new NullReferenceException("button");
			}

			// Re-registering removes the old handler first, so one activation never calls
			// OnActivate twice.
			if (this.buttons.Contains(button))
			{
				this.ReleaseButton(button);
				this.buttons.Remove(button);
			}

			this.AddButton(button);

			this.UpdateButton(button);
		}

		public void UnregisterButton(IActivatableScreenItem button)
		{
			this.ReleaseButton(button);
			this.buttons.Remove(button);
		}

		public void SetVisible(bool value)
		{
			if (value == this.visible)
			{
				return;
			}

			this.visible = value;

			foreach (IActivatableScreenItem btn in this.buttons)
			{
				this.UpdateButton(btn);
			}
		}

		private void UpdateButton(IActivatableScreenItem button)
		{
			if (this.visible)
			{
				button.Restore();
			}
			else
			{
				button.Deactivate();
			}
		}

		private void AddButton(IActivatableScreenItem button)
		{
			this.buttons.Add(button);
			button.OnActivate += this.OnActivate;
		}

		private void ReleaseButton(IActivatableScreenItem button)
		{
			button.OnActivate -= this.OnActivate;
		}

		private void OnActivate(IActivatableScreenItem button)
		{
			foreach (var btn in this.buttons)
			{
				if (btn == button)
				{
					continue;
				}
				btn.Deactivate();
			}

			// Only the flag changes here; a later SetVisible(true) then restores every item, while
			// SetVisible(false) returns early.
			this.visible = false;
		}

		private void Clear()
		{
			foreach (IActivatableScreenItem btn in this.buttons)
			{
				this.ReleaseButton(btn);
			}

			this.buttons.Clear();
			// Resetting to visible has no items left to update, so it only resets the flag.
			this.SetVisible(true);
		}

		#region [CALLBACKS]

		private void ScenesManagerOnOnStartedLoadingScene(string sceneName)
		{
			this.Clear();
		}

		#endregion
	}
}
