/*
 * Adapts an activatable screen item to IFeatureOnTheScreen. Setting Visible restores or
 * deactivates the item, while reading it always gives false. The item's first activation
 * unsubscribes the handler and re-raises OnActivate with this adapter, so the event fires at most
 * once.
 */
using System;
using FenbeVex.Common;
using UnityEngine;
using FenbeVex.Game.FeatureSynchronization;
using FenbeVex.Utilities;

namespace FenbeVex.QuestEngine.Utilities {
	internal class QuestActivation : IFeatureOnTheScreen {
		public event Action<IFeatureOnTheScreen> OnFinish;
		public event Action<IFeatureOnTheScreen> OnActivate;

		public bool Visible {
			get { return false; }
			set {
				if (value) {
					button.Restore();
				} else {
					button.Deactivate();
				}
			}
		}

		private IActivatableScreenItem button;

		public QuestActivation(IActivatableScreenItem button) {
			button.OnActivate += OnActivateHandler;
			this.button = button;
		}

		private void OnActivateHandler(IActivatableScreenItem sender) {
			// Unsubscribing before dispatching makes activation one-shot, even if the item
			// activates again.
			button.OnActivate -= OnActivateHandler;
			OnActivate.Dispatch(this);
		}
	}
}
