/*
 * A start button for the quest start popup. It carries one resource condition and the
 * attachableCharacters flag. Its OnClick override raises onClickAction with both values instead of
 * running OptionView's sound-playing click, because it does not call the base method.
 */
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using System;

namespace Hollywood.Views.QuestsViews
{
    public class QuestActiveButtonView : OptionView
    {
        [Inject] private IWidgetManager widgetManager;

        public QuestConditionGameResource questConditionGameResource { private get; set; }

        public bool attachableCharacters { private get; set; }

        public event Action<bool, QuestConditionGameResource> onClickAction;

        public override void OnClick()
        {
            onClickAction.Dispatch(attachableCharacters, questConditionGameResource);
        }
    }
}
