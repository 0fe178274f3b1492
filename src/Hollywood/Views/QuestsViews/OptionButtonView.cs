/*
 * Shows a dialog option together with the resources it requires.
 */
using System.Collections.Generic;
using FenbeVex.GameResourceSystem;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews {
	public class OptionButtonView : UIView {
		[SerializeField]
		private StandardText optionText;

		[SerializeField]
		private Image backgroundImage;

		[SerializeField]
		private Sprite requiredResourceSprite;

		[SerializeField]
		private RequiredResourceViewCollection resourceViewCollection;

		public string OptionText {
			set {
				this.optionText.text = value;
			}
		}

		/// <summary>
		/// A non-empty list swaps in the required-resource background and fills the collection,
		/// which is shown only in that case; an empty list leaves the background as it was.
		/// </summary>
		public void SetData(IList<RequiredResourceViewData> data) {
			if (data.Count > 0) {
				this.backgroundImage.sprite = requiredResourceSprite;
				this.resourceViewCollection.SetData(data);
			}
			this.resourceViewCollection.gameObject.SetActive(data.Count > 0);
		}
	}
}
