/*
 * Plays relationship progress steps on a slide-in bar for a SequencePlayer. The first ShowFlyIn
 * picks RomanceProgressView or RelationshipProgressView from parameters.isRomance and creates it
 * under the injected GameUIPanelView. Every show then writes icon, level and progress, and only a
 * show from the hidden state subscribes the dismiss click and returns a flag that the show
 * animation sets. Level, value and animate steps forward to the view, each bringing it to the
 * front first. Dismissing stops everything, hides the bar instantly and calls DispatchOnClick
 * before OnSequenceDone.
 */
using System;
using Hollywood.Views.RomanceViews;
using Hollywood.Views.Relationship;
using FenbeVex.Core.Utilities;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.SequencePlayer;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Assets.Hollywood.Views.Relationship
{
    public class RelationshipSlideInPlayer : SequencePlayer, IDisposable
    {
        [Inject] private global::FenbeVex.Core.UI.IWidgetManager widgetManager;
        [Inject] private GlobalViewModel globalViewModel;
        [Inject] private GameUIPanelView gameUIPanelView;

        private RelationshipProgressView view;
        private AnimatedView animatedView;

        public void Dispose()
        {
            if (mainCycle != null)
            {
                CoroutineExecutor.StopCoroutine(mainCycle);
            }

            if (view != null)
            {
                view.OnDismissClick -= OnDismissClickHandler;
            }
        }

        protected override CustomYieldInstruction ShowFlyIn(ProgressShow parameters)
        {
            if (view == null)
            {
                // The romance choice only counts when the view is created; later calls reuse that
                // view whatever isRomance says.
                if (parameters.isRomance)
                {
                    var romanceView = widgetManager.Show<RomanceProgressView>(gameUIPanelView.transform, false);
                    view = romanceView;
                }
                else
                {
                    var relView = widgetManager.Show<RelationshipProgressView>(gameUIPanelView.transform, false);
                    view = relView;
                }

                animatedView = view.As<AnimatedView>();

                if (animatedView == null)
                {
                    throw new Exception("RelationshipProgress should have AnimatedView component!");
                }
            }

            // Moving it to the last sibling makes Unity UI draw it above the other children of the
            // panel.
            view.transform.SetAsLastSibling();

            view.CharacterIcon = parameters.icon;
            view.Level = parameters.level;
            view.SetProgress(parameters.maxValue, parameters.value);

            // Already visible: the data above is refreshed in place, and null means there is
            // nothing to wait for.
            if (animatedView.IsShown)
            {
                return null;
            }

            view.OnDismissClick -= OnDismissClickHandler;
            view.OnDismissClick += OnDismissClickHandler;

            var flag = new WaitForFlagWithTimeout();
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

        private void OnDismissClickHandler()
        {
            Dispose();
            mainCycle = null;

            // Sets the flag that ends a running AnimateTo loop, which then snaps the bar to its
            // target.
            view.StopAnimation();
            animationQueue.Clear();
            animatedView.ShowOrHideNotAnimated(false);
            animatedView.gameObject.SetActive(false);
            DispatchOnClick();
            OnSequenceDone();
        }

        protected override void ProgressSetLevel(ProgressSetLevel param)
        {
            view.transform.SetAsLastSibling();
            view.Level = param.level;
        }

        protected override void ProgressSetValue(ProgressSetValue param)
        {
            view.transform.SetAsLastSibling();
            view.SetProgress(param.maxValue, param.value);
        }

        protected override Coroutine ProgressAnimateTo(ProgressAnimateTo param)
        {
            view.transform.SetAsLastSibling();
            // Returns the view's coroutine so the player can yield until the fill finishes.
            return view.AnimateTo(param.value);
        }

        protected override void ProgressShowReward(ProgressShowReward param)
        {
        }
    }
}
