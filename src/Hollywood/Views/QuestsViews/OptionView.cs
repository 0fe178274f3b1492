/*
 * Wraps one option button widget for quest dialogs. UpdateWidgets creates the OptionButtonView on
 * first use and sizes this object's layout to it. Init routes the button's clicks to the virtual
 * OnClick, so subclasses can replace the click behavior. Text and required-resource data are
 * forwarded to the button view.
 */
using FenbeVex.Audio;
using FenbeVex.Core.UI;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.Events;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace Hollywood.Views.QuestsViews
{
	public class OptionView : UIView
	{
		[Inject] private IResourceUtils resUtils;
		[Inject] private IGameResourceModel resModel;
		[Inject] private AudioManager audioManager;
		[Inject] private IWidgetManager widgetManager;
		[Inject] protected ILocalizationManager localization;
		[Inject] protected IEventManager eventManager;
		
		public OptionButtonView optionButtonView;
		private GameResourceConfig resource;
		private int amount;
		private bool resourceGate = false;
		
		public OptionView()
		{
		}

		public override void Init()
		{
			base.Init();

			// Clicks go through the virtual OnClick rather than a fixed handler, so a subclass
			// override runs instead of this class's sound-playing version. optionButtonView must
			// already be assigned when Init runs.
			optionButtonView.button.onClick.AddListener(() => {
				OnClick();
			});
		}

		public bool ActivateButton
		{
			set
			{
				optionButtonView.button.interactable = value;
			}
		}

		public override void UpdateWidgets()
		{
			// The button is built only once, and later calls leave an existing button untouched.
			// Leftover children are cleared first, so the new button is the only child of this
			// transform.
			if(optionButtonView == null)
			{
				transform.RemoveChildren();

				AddOptionButtonView();
				var rect = optionButtonView.GetComponent<RectTransform>();
				rect.anchoredPosition = Vector2.zero;

				// The layout element stretches horizontally and takes the spawned button's height
				// as its minimum, so a parent layout group reserves room for it. An existing
				// element is left as it is.
				if(transform.GetComponent<UnityEngine.UI.LayoutElement>() == null)
				{
					var layout = transform.gameObject.AddComponent<UnityEngine.UI.LayoutElement>();
	            	layout.flexibleWidth = 1f;
	            	layout.minHeight = rect.rect.height;
				}
			}
		}

		protected virtual void AddOptionButtonView()
		{
			optionButtonView = widgetManager.Show<OptionButtonView>(transform, true, false, false, false);
		}

		public override void EditorUpdateWidgets()
		{
			UpdateWidgets();
		}
		
		public void SetButtonText(string value)
		{
			Active = true;

			// Makes sure the button exists before its text is written.
			UpdateWidgets();
			optionButtonView.OptionText = value;
		}

		protected override void OnDestroy()
		{
            Active = false;
            base.OnDestroy();
            if(optionButtonView != null)
            {
				optionButtonView.button.onClick.RemoveAllListeners();
            }
		}

		public void SetData(IList<RequiredResourceViewData> resourceViewData)
		{
			optionButtonView.SetData(resourceViewData);
		}

        public override void OnClick()
        {
            base.OnClick();
			audioManager.PlaySound(audioManager.Config.dialogClick, false);
        }
	}
}
