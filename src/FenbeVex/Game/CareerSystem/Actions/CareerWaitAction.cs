/*
 * Ends a career action once its waiting time has elapsed, measured as Data.StateStartAt plus
 * Config.WaitingDuration against the time provider's timestamp. If no time is left at execution,
 * it ends at once. Otherwise a coroutine sleeps in steps of at most 10 seconds and checks again.
 */
using System;
using System.Collections;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.CareerSystem.Actions
{
    public class CareerWaitAction : AbstractCareerAction
    {
        private CoroutineExecutor.CoroutineItem coroutineItem;

        [Inject]
        private ITimeProvider timeProvider;

        public CareerWaitAction()
        {
        }

        protected override void OnExecute()
        {
            base.OnExecute();
            if (GetSecondsLeft() > 0)
            {
                coroutineItem = CoroutineExecutor.StartCoroutine(Wait(), null);
            }
            else
            {
                EndAction(true);
            }
        }

        IEnumerator Wait()
        {
            while (GetSecondsLeft() > 0)
            {
                // Capping each sleep at 10 makes the clock get checked again regularly; with 25
                // seconds left it sleeps 10, 10, then 5 before EndAction.
                yield return new WaitForSeconds(Math.Min(GetSecondsLeft(), 10));
            }
            EndAction(true);
        }

        int GetSecondsLeft()
        {
            return Data.StateStartAt + Config.WaitingDuration - timeProvider.Timestamp;
        }

        protected override void OnStop()
        {
            if (coroutineItem != null)
            {
                // Stops a pending wait coroutine when the action is stopped before the time runs
                // out.
                CoroutineExecutor.StopCoroutine(coroutineItem);
            }
            
            base.OnStop();
        }
    }
}
