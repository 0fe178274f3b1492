/*
 * Declares named triggers: SetOnTrigger binds an action to a trigger name, while Trigger and
 * ResetTrigger act on a trigger by that name.
 */
using FenbeVex.IoC;
using System;

namespace FenbeVex.Game.StateMachines
{
    public interface IStateMachineTriggers
    {
        void SetOnTrigger(string triggerName, Action action);
        void Trigger(string triggerName);
        void ResetTrigger(string triggerName);
    }
}
