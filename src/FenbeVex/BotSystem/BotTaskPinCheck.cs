/*
 * Clicks the pin button of the active, visible task pin, if any, and reports the pin view as
 * result.
 */
using System.Collections;
using Hollywood.Views.QuestsViews;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    public class BotTaskPinCheck : BotCheck
    {
        public BotTaskPinCheck()
        {
        }

        public override IEnumerator Check()
        {
            result = null;
            var uiView = Object.FindObjectOfType<TaskPinView>();
            if (uiView != null && uiView.isActiveAndEnabled && uiView.IsVisible)
            {
                resultPosition = uiView.transform.position;
                uiView.pinButton.gameObject.SimulateOnClick();
                Log(uiView.name);
                result = uiView;
            }

            // This quarter-second wait happens whether or not a pin was found.
            yield return new WaitForSeconds(0.25f);
        }
    }
}
