/*
 * Behavior-tree action node that taps the phone when it is showing. After delay seconds it looks
 * up a PhoneView. If the phone is visible it waits a second, clicks it, marks success, waits
 * another second and continues through RunOutputNode rather than dispatching. Without a visible
 * phone it marks failure, waits delay and reports through completeEvent.
 */
using System;
using System.Collections;
using Hollywood.Views.DialogSystemViews;
using Hollywood.Views.StoreViews;
using FenbeVex.BehaviorTree;
using FenbeVex.UI;
using FenbeVex.Utilities;
using NodeEditorFramework;
using UnityEngine;

namespace FenbeVex.BotSystem
{
    [Node(false, "Bot/Action/Click Phone Action")]
    public class BotClickPhoneAction : ActionNode
    {
        protected override IEnumerator RunWithDelay(Action<BehaviorState> completeEvent)
        {
            yield return new WaitForSeconds(delay);
            
            PhoneView phone = FindObjectOfType<PhoneView>();

            if (phone != null && phone.IsVisible)
            {
                yield return new WaitForSeconds(1.0f);
                phone.OnClick();
                
                State = BehaviorState.Succeded;
                
                yield return new WaitForSeconds(1f);

                this.RunOutputNode(completeEvent);
            }
            else
            {
                State = BehaviorState.Failed;
                
                yield return new WaitForSeconds(delay);
                
                completeEvent.Dispatch(State);
            }
        }
    }
}
