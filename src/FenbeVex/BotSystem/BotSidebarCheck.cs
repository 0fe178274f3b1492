/*
 * Clicks each quest sidebar item that is active when the loop reaches it, not just the first, so
 * result ends as the last item clicked. After each click it waits half a second. If the item is
 * still active and a details item with a timer is shown, it clicks that details item and runs a
 * fresh popup check between one-second waits. After the loop it clicks the phone item when that
 * item is active.
 */
using System.Collections;
using Hollywood.Views.QuestsViews.Sidebar.Quests;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    public class BotSidebarCheck : BotCheck
    {
        public BotSidebarCheck()
        {
        }

        public override IEnumerator Check()
        {
            result = null;
            var delay = new WaitForSeconds(0.5f);
            var longDelay = new WaitForSeconds(1f);
            var views = Object.FindObjectsOfType<QuestSidebarViewItem>();
            foreach (var sidebarViewItem in views)
            {
                if (sidebarViewItem != null && sidebarViewItem.isActiveAndEnabled)
                {
                    resultPosition = sidebarViewItem.transform.position;
                    sidebarViewItem.OnClick();
                    result = sidebarViewItem;
                    if (sidebarViewItem.isActiveAndEnabled)
                    {
                        yield return delay;
                        // Rechecked after the wait because the click may have destroyed or hidden
                        // the item; a destroyed Unity object compares equal to null.
                        if (sidebarViewItem != null && sidebarViewItem.isActiveAndEnabled)
                        {
                            var missionView = Object.FindObjectOfType<QuestSidebarDetailsItem>();
                            if (missionView != null && missionView.isActiveAndEnabled && missionView.HasTimer)
                            {
                                missionView.OnClick();
                                yield return longDelay;
                                var botPoppCheck = new BotPopupCheck();
                                yield return CoroutineExecutor.StartCoroutine(botPoppCheck.Check()).coroutine;
                                yield return longDelay;
                            }
                        }
                    }
                }
            }

            var phone = Object.FindObjectOfType<QuestSidebarViewPhoneItem>();
            if (phone != null && phone.isActiveAndEnabled)
            {
                phone.OnClickedHandler();
            }
        }
    }
}
