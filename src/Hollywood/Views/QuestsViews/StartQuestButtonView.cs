/*
 * Shows a quest name key and an optional character sprite on a button view. Clicks are forwarded
 * to the button's own onClick handlers, and those listeners are cleared when the view is
 * destroyed.
 */
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews
{
	public class StartQuestButtonView : UIView
	{
		[SerializeField]
		protected Image characterImage;

		[SerializeField]
		protected StandardText questNameText;

		public void SetData(Sprite characterSprite, string text)
		{
			questNameText.TextKey = text;
			// A null sprite leaves the previous picture in place.
			if (characterSprite != null)
			{
				characterImage.sprite = characterSprite;
			}
		}

		public override void OnClick()
		{
			button.gameObject.SimulateOnClick();
		}

		protected override void OnDestroy()
		{
			button.onClick.RemoveAllListeners();
		}
	}
}
