/*
 * Sets the title label of an episode animation, skipping it when no label is assigned.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.QuestsViews.EpisideViews {
	public class EpisodeAnimationView : UIView {
		[SerializeField]
		private StandardText titleText;

		public void SetData(string title) {
			if(this.titleText != null) {
				this.titleText.text = title;
			}
		}
	}
}
