/*
 * Clicks the active, visible DialogView, if one exists, and stores it as result, or null
 * otherwise.
 */
using System.Collections;
using FenbeVex.DialogEngine;

namespace FenbeVex.BotSystem
{
    public class BotDialogCheck : BotCheck
    {
        public override IEnumerator Check()
        {
            result = CheckUIView<DialogView>();
            yield break;
        }
    }
}
