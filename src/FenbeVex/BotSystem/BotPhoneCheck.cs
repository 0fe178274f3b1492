/*
 * Clicks the active, visible QuestPhoneView, if there is one, and reports it as result.
 */
using System.Collections;
using Hollywood.Views.QuestsViews;

namespace FenbeVex.BotSystem
{
    public class BotPhoneCheck : BotCheck
    {
        public override IEnumerator Check()
        {
            result = CheckUIView<QuestPhoneView>();
            yield break;
        }
    }
}
