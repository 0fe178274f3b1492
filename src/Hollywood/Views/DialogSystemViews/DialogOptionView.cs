/*
 * A dialog option button. Assigning dialogOption shows the localized text of the option's TextKey.
 * A click runs the base OptionView handling, then dispatches clickAction.
 */
using System;
using Hollywood.Configs;
using Hollywood.Views.QuestsViews;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.Utilities;
using UnityEngine.UI;

namespace Hollywood.Views.DialogSystemViews
{
    public class DialogOptionView : OptionView
    {
        public Action clickAction;

        private DialogOption m_dialogOption;

        public DialogOption dialogOption
        {
            set
            {
                m_dialogOption = value;
                var translate = localization.Get(m_dialogOption.TextKey);
                SetButtonText(translate);
                
            }
        }

        public override void OnClick()
        {
            base.OnClick();
            clickAction.Dispatch();
        }
    }
}
