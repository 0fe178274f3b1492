/*
 * Drives a romantic-appointment notification slide-in as a SequencePlayer step handler. ShowFlyIn
 * creates the view once under the object named "GameUIPanel", sets its title and brings it to the
 * front. On a fresh show it also subscribes the collect click and returns a WaitForFlagWithTimeout
 * that the show animation's callback sets, and HideFlyIn does the same for the hide animation.
 * Level, value and animate steps do nothing here, and the reward step fills the view's rewards. A
 * collect click ends the sequence at once.
 */
using System;
using Hollywood.Views.Relationship;
using FenbeVex.Core.Utilities;
using FenbeVex.IoC;
using FenbeVex.SequencePlayer;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Assets.Hollywood.Views.Relationship
{
    public class AppointmentSlideInPlayer : SequencePlayer, IDisposable
    {
        [Inject] private global::FenbeVex.Core.UI.IWidgetManager widgetManager;
        [Inject] private ViewUtil viewUtl;

        private RomanticAppointmentNotificationSlideInView view;
        private AnimatedView animatedView;

        /// <summary>
        /// Stops the running main coroutine and drops the click subscription; it leaves mainCycle
        /// set, so OnClickHandler clears it afterwards.
        /// </summary>
        public void Dispose()
        {
            if (mainCycle != null)
            {
                CoroutineExecutor.StopCoroutine(mainCycle);
            }

            if (view != null)
            {
                view.OnCollectClicked -= OnClickHandler;
            }
        }

        private void OnClickHandler()
        {
            Dispose();
            mainCycle = null;

            viewUtl.ShowRelationshipPopup(RomanceTabId.RomanceActivities);
            // Queued steps are discarded and the view is hidden without animation, since the
            // sequence is ending early.
            animationQueue.Clear();
            animatedView.ShowOrHideNotAnimated(false);
            animatedView.gameObject.SetActive(false);
            OnSequenceDone();
        }

        protected override CustomYieldInstruction ShowFlyIn(ProgressShow parameters)
        {
            if (view == null)
            {
                var canvasTransform = GameObject.Find("GameUIPanel").transform;
                var slideIn = widgetManager.Show<RomanticAppointmentNotificationSlideInView>(canvasTransform, false);
                view = slideIn;

                animatedView = view.As<AnimatedView>();

                if (animatedView == null)
                {
                    throw new Exception("RelationshipProgress should have AnimatedView component!");
                }
            }

            view.SetTitle(parameters.title);

            view.transform.SetAsLastSibling();

            // Already on screen: the title is refreshed but null is returned, so there is nothing
            // to wait for and the existing subscription stays.
            if (animatedView.IsShown)
            {
                return null;
            }

            var flag = new WaitForFlagWithTimeout();
            // Removing before adding keeps the handler registered once across repeated shows.
            view.OnCollectClicked -= OnClickHandler;
            view.OnCollectClicked += OnClickHandler;

            animatedView.gameObject.SetActive(true);
            animatedView.playShowAnimation(true, flag.SetFlag);
            return flag;
        }

        protected override CustomYieldInstruction HideFlyIn()
        {
            var flag = new WaitForFlagWithTimeout();
            animatedView.playShowAnimation(false, flag.SetFlag);
            return flag;
        }

        protected override void ProgressSetLevel(ProgressSetLevel param)
        {
        }

        protected override void ProgressSetValue(ProgressSetValue param)
        {
        }

        protected override Coroutine ProgressAnimateTo(ProgressAnimateTo param)
        {
            return null;
        }

        protected override void ProgressShowReward(ProgressShowReward param)
        {
            view.SetRewards(param.reward);
            view.transform.SetAsLastSibling();
        }
    }
}
