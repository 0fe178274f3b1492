/*
 * Tab label for one episode in the clue screen. It stores its index, shows an optional highlight
 * pip, and recolours its text from three serialized colours.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;

namespace Hollywood.Views.ClueView
{
	public class ClueEpisodeTab : UIView
	{
		[SerializeField]
		private StandardText text;

		[SerializeField]
		private ToggleButton toggle;

		[SerializeField]
		private Color32 fontColor;

		[SerializeField]
		private Color32 selectedFontColor;

		[SerializeField]
		private Color32 disabledFontColor;

		[SerializeField]
		private Image highlightPip;

		public int Index { get; private set; }

		public override void Init()
		{
			base.Init();
			// Toggling on uses the selected colour and toggling off uses the normal colour. The
			// Set*Color methods below set the colour directly and leave the toggle unchanged.
			toggle.onValueChanged.AddListener(x =>
			{
				text.color = !x ? fontColor : selectedFontColor;
			});
		}

		public ToggleButton Toggle
		{
			get { return toggle; }
		}

		public void SetData(string label, int index, bool pipState)
		{
			Index = index;
			text.TextKey = label;
			// The pip is optional, so a tab without one ignores pipState.
			if(highlightPip != null){
				highlightPip.gameObject.SetActive(pipState);
			}
		}

		public void SetStandardColor()
		{
			text.color = fontColor;
		}
		public void SetDisabledColor()
		{
			text.color = disabledFontColor;
		}
		public void SetSelectedColor()
		{
			text.color = selectedFontColor;
		}
	}
}
