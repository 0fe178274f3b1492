/*
 * Picks one dialog option at random and clicks it if it is active.
 */
using System.Collections;
using Hollywood.Views.DialogSystemViews;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    public class BotDialogOptionCheck : BotCheck
    {
        public override IEnumerator Check()
        {
            result = null;
            var options = Object.FindObjectsOfType<DialogOptionView>();
            // Only the randomly chosen index is tried: if that option is inactive, no other option
            // is clicked and result stays null. With no options, the loop body never runs.
            var index = Random.Range(0, options.Length);
            for (var i = 0; i < options.Length; i++)
            {
                if (index == i)
                {
                    var option = options[i];
                    if (option.Active && option.isActiveAndEnabled)
                    {
                        option.OnClick();
                        Log(option.name);
                        result = option;
                        yield break;
                    }
                }
            }
        }
    }
}
