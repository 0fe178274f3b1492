/*
 * Runs queued progress steps one at a time on a single coroutine and hands each step to a subclass
 * hook that draws the slide-in. Show, animate-to and hide steps are awaited, while the others take
 * effect at once. Steps added while the cycle runs join the same queue, so a later PlaySequence
 * extends the current run instead of starting another. When the queue is empty, the cycle clears
 * its handle and raises OnPlayerDone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FenbeVex.IoC;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.SequencePlayer
{
    /// <summary>
    /// Plays a queue of progress steps on a slide-in over time: show, set level and value, animate
    /// the bar, show rewards, run actions and hide; reports when the queue is done.
    /// </summary>
    public abstract class SequencePlayer : Injectable
    {
        public event Action<SequencePlayer> OnClick;
        public event Action<SequencePlayer> OnPlayerDone;

        /// <summary>
        /// PlaySequence fills this queue and MainCycle drains it; the hide step also checks it to
        /// see whether more work arrived.
        /// </summary>
        protected Queue<IProgressAnimation> animationQueue = new Queue<IProgressAnimation>();
        /// <summary>
        /// This stays non-null while a cycle runs, and it is the only guard that stops a second
        /// cycle from starting.
        /// </summary>
        protected CoroutineExecutor.CoroutineItem mainCycle;

        /// <summary>
        /// The given steps are copied in order, not kept. A null sequence only starts the cycle if
        /// it is idle, and with an empty queue that cycle ends at once and reports done.
        /// </summary>
        public void PlaySequence(Queue<IProgressAnimation> sequence)
        {
            if (sequence != null)
            {
                foreach (IProgressAnimation step in sequence)
                {
                    animationQueue.Enqueue(step);
                }
            }

            if (mainCycle == null)
            {
                mainCycle = CoroutineExecutor.StartCoroutine(MainCycle());
            }
        }

        private IEnumerator MainCycle()
        {
            while (animationQueue.Count > 0)
            {
                IProgressAnimation step = animationQueue.Dequeue();
                // A step of any other type is dequeued and dropped without effect.
                if (step is ProgressShow)
                {
                    yield return ShowFlyIn((ProgressShow)step);
                }
                else if (step is ProgressSetLevel)
                {
                    ProgressSetLevel((ProgressSetLevel)step);
                }
                else if (step is ProgressSetValue)
                {
                    ProgressSetValue((ProgressSetValue)step);
                }
                else if (step is ProgressAnimateTo)
                {
                    yield return ProgressAnimateTo((ProgressAnimateTo)step);
                }
                else if (step is ProgressShowReward)
                {
                    ProgressShowReward((ProgressShowReward)step);
                }
                else if (step is ProgressAction)
                {
                    Action action = ((ProgressAction)step).action;
                    if (action != null)
                    {
                        action();
                    }
                }
                else if (step is ProgressHideInSecondsIfThereIsNoMoreTasks)
                {
                    // Real time since startup is used, so Time.timeScale does not stretch the
                    // wait; for example, 2 seconds started at t=10 waits until t=12.
                    float end = Time.realtimeSinceStartup + ((ProgressHideInSecondsIfThereIsNoMoreTasks)step).seconds;
                    // The wait stops early as soon as a step is queued. The slide-in then stays up
                    // and the loop goes on with the new step.
                    while (animationQueue.Count == 0 && Time.realtimeSinceStartup < end)
                    {
                        yield return null;
                    }

                    if (animationQueue.Count == 0)
                    {
                        yield return HideFlyIn();
                    }
                }
            }

            // The handle is cleared before the done callback, so a handler that calls PlaySequence
            // starts a new cycle instead of being ignored.
            mainCycle = null;
            OnSequenceDone();
        }

        protected void OnSequenceDone()
        {
            OnPlayerDone.Dispatch(this);
        }

        protected void DispatchOnClick()
        {
            OnClick.Dispatch(this);
        }

        protected abstract CustomYieldInstruction ShowFlyIn(ProgressShow parameters);
        protected abstract CustomYieldInstruction HideFlyIn();
        protected abstract void ProgressSetLevel(ProgressSetLevel param);
        protected abstract void ProgressSetValue(ProgressSetValue param);
        protected abstract Coroutine ProgressAnimateTo(ProgressAnimateTo param);
        protected abstract void ProgressShowReward(ProgressShowReward param);
    }
}
