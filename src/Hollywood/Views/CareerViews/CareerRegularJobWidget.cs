/*
 * Displays a regular or special-offer career job card with its rewards and bonus labels, two task
 * checkmarks, an expiry timer and state backgrounds. SetData lets the base draw the card, then
 * ShowRewards builds one RewardWidget per reward and remembers the image transforms of the
 * follower and cash rewards. GiveRewardAnimated later uses those transforms as start points for
 * resource fly animations. SetData and UpdateState both refresh the task toggles from the job view
 * model.
 */
namespace Hollywood.Views.CareerViews
{
    using Hollywood.Views.Rewards;
    using Hollywood.Views.UI;
    using Hollywood.Views.VisualEffects;
    using FenbeVex.Enums;
    using FenbeVex.Game.CareerSystem;
    using FenbeVex.IoC;
    using FenbeVex.UI;
    using FenbeVex.UserResourceEngine.Configs;
    using FenbeVex.UserResourceEngine.Models;
    using FenbeVex.Utilities;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    public class CareerRegularJobWidget : AbstractCareerJobWidget
    {
        [Inject]
        private IVisualEffectsMediator visualEffectsMediator;
        [SerializeField, Header("Rewards")]
        private RectTransform resourceHolder;
        [SerializeField]
        private RewardWidget resourcePrefab;
        [SerializeField]
        private Color resourseTextColor = Color.blue;
        [SerializeField, Header("Tasks")]
        private RectTransform tasks;
        [SerializeField]
        private Toggle task1;
        [SerializeField]
        private StandardText task1Label;
        [SerializeField]
        private Toggle task1Execution;
        [SerializeField]
        private Toggle task2;
        [SerializeField]
        private StandardText task2Label;

        [SerializeField, Header("Expire Componet")]
        private RectTransform expireTimeComponent;
        [SerializeField]
        private StandardText expireTimeLabel;

        [SerializeField, Header("Special Offer Background")]
        private Sprite specialOfferNewStateBackground;
        [SerializeField]
        private Sprite specialOfferActiveStateBackground;

        /// <summary>
        /// Set by ShowRewards to the image of the follower points reward widget; stays null when
        /// the job has no such reward.
        /// </summary>
        private Transform followerTransform;
        /// <summary>
        /// Set by ShowRewards to the image of the cash reward widget; stays null when the job has
        /// no cash reward.
        /// </summary>
        private Transform cashTransform;

        protected override Sprite NewStateBackground
        {
            get
            {
                // Jobs of any type other than Regular use the special offer sprites.
                if (Job.Config.JobType == CareerJobType.Regular)
                {
                    return base.NewStateBackground;
                }
                return specialOfferNewStateBackground;
            }
        }

        protected override Sprite ActiveStateBackground
        {
            get
            {
                if (Job.Config.JobType == CareerJobType.Regular)
                {
                    return base.ActiveStateBackground;
                }
                return specialOfferActiveStateBackground;
            }
        }

        public override void SetData(CareerJobViewModel job, CareerViewModel viewModel)
        {
            base.SetData(job, viewModel);

            ShowRewards(job.GetRewards(), viewModel.GetCurrentFolowerBonus, viewModel.GetCurrentCashBonus);

            // Labels not assigned in the inspector are found under the toggles, before UpdateTasks
            // reads them.
            if (task1Label == null)
            {
                task1Label = task1.GetComponentInChildren<StandardText>();
            }

            if (task2Label == null)
            {
                task2Label = task2.GetComponentInChildren<StandardText>();
            }

            UpdateTasks();
        }

        public override void UpdateState(bool interactable)
        {
            base.UpdateState(interactable);
            UpdateTasks();
        }

        private void UpdateTasks()
        {
            // Task rows stay hidden while the job is still new.
            tasks.gameObject.SetActive(!Job.IsNew);

            task1.isOn = jobViewModel.IsPinsTaskDone;
            // The execution toggle mirrors the pins task, so both toggles turn on together.
            task1Execution.isOn = task1.isOn;
            task2.isOn = jobViewModel.IsGearTaskDone;

            task1Label.text = jobViewModel.QuestPreparationTaskDescription;
            task2Label.text = jobViewModel.QuestMandatoryTaskDescription;
        }

        protected override void ClearState()
        {
            base.ClearState();
            expireTimeComponent.gameObject.SetActive(false);
        }

        protected override void NewState()
        {
            base.NewState();
            // Only jobs with a configured expiry show the expiry component. The countdown starts
            // only if time remains, so an expired job shows the component with no running timer.
            if (Job.Config.ExpireDuration > 0)
            {
                expireTimeComponent.gameObject.SetActive(true);
                if (Job.GetExpireTimeLeft() > 0)
                {
                    timer.Init(expireTimeLabel, OnTimerComplete);
                    timer.StartTimer(Job.GetExpireTimeLeft());
                }
            }
        }

        protected override void GiveRewardAnimated()
        {
            base.GiveRewardAnimated();
            IEnumerable<GameResourceTransaction> rewards = Job.GetRewards();
            foreach (GameResourceTransaction reward in rewards)
            {
                // Rewards with an AbsValue of zero or less are not animated.
                if (reward.AbsValue <= 0)
                {
                    continue;
                }
                GameResourceConfig config = reward.resource;
                // Follower rewards fly from the follower widget and every other resource flies
                // from the cash widget. A missing transform ends the whole loop, not just this
                // reward.
                if (reward.resource.type == GameResourceType.FollowerPoints)
                {
                    if (followerTransform == null)
                    {
                        return;
                    }
                    visualEffectsMediator.AnimateResourceReward(config, followerTransform.position);
                }
                else
                {
                    if (cashTransform == null)
                    {
                        return;
                    }
                    visualEffectsMediator.AnimateResourceReward(config, cashTransform.position);
                }
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the transforms that ShowRewards recorded.
            followerTransform = null;
            cashTransform = null;
        }

        private void ShowRewards(IEnumerable<GameResourceTransaction> resources, int followerBonus, int cashBonus)
        {
            // Old reward widgets are removed before new ones are created, so repeated SetData
            // calls do not stack rewards.
            resourceHolder.RemoveChildren();
            foreach (GameResourceTransaction resource in resources)
            {
                RewardWidget rewardView = Instantiate(resourcePrefab, resourceHolder);
                rewardView.MessageColor = resourseTextColor;
                string message = null;
                // If several follower or cash rewards exist, the last one's transform is kept.
                // Bonus text appears only for a positive bonus: a follower bonus of 3 gives " +3",
                // and other resources get no message.
                if (resource.resource.type == GameResourceType.FollowerPoints)
                {
                    followerTransform = rewardView.ImageTransform;
                    if (followerBonus > 0)
                    {
                        message = string.Format(" +{0}", followerBonus);
                    }
                }
                else if (resource.resource.id == (int)GameResourceEnum.Cash)
                {
                    cashTransform = rewardView.ImageTransform;
                    if (cashBonus > 0)
                    {
                        message = string.Format(" +{0}", cashBonus);
                    }
                }
                // Amounts are shown as absolute values.
                rewardView.SetData(resource.AbsValue.ToString(), resource.resource.sprite, RewardWidget.LockState.None, message);
            }
        }

        private void OnTimerComplete()
        {
            // On expiry the timer is uninitialised and the card is redrawn with interactable set
            // to false.
            timer.Uninit();
            UpdateState(false);
        }
    }
}
