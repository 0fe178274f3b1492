/*
 * Shows an episode transition panel that can be closed only after a delay. SetData stores the
 * delay, adds an optional animation prefab with the title, shows the panel and starts
 * HideWithDelay. Once that delay ends, clicks dispatch clickAction, and with autoHide this happens
 * at once.
 */
using System.Collections;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews.EpisideViews {
	public class EpisodeTransitionView : TransitionView {
		int transitionTime;
		bool canClose = false;

		public override void Init() {
			base.Init();
			this.panelObject.GetComponent<Button>().onClick.AddListener(() => this.OnClick());
		}

		public override void OnClick() {
			base.OnClick();
			if (this.canClose) {
				clickAction.Dispatch();
			}
		}

		public void SetData(string number, string title, string description, int transitionTime,
			GameObject prefab, bool autoHide) {

			this.transitionTime = transitionTime;

			if(prefab != null) {
				var obj = Instantiate(prefab, this.panelObject.transform, false);
				var view = obj.GetComponent<EpisodeAnimationView>();
				if(view != null) {
					view.SetData(title);
					// Input is blocked only when the prefab has an EpisodeAnimationView.
					this.BlockInput(true);
				}
			}
			this.Show();

			CoroutineExecutor.StartCoroutine(this.HideWithDelay(autoHide));
		}

		IEnumerator HideWithDelay(bool autoHide) {
			yield return new WaitForSeconds(transitionTime);
			this.canClose = true;
			if(autoHide) {
				this.OnClick();
			}
		}

		/// <summary>
		/// Removes the instantiated prefabs before announcing the hide.
		/// </summary>
		public override void HideNow() {
			base.HideNow();
			this.panelObject.RemoveChildren();
			hideAction.Dispatch();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			this.panelObject.GetComponent<Button>().onClick.RemoveAllListeners();
		}
	}
}
