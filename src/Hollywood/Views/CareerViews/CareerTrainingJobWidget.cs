/*
 * A training job card that lists a job's rewards and animates them being paid out. ShowRewards
 * builds one widget per reward and remembers where the follower-points icon and the other reward
 * icons sit. GiveRewardAnimated later flies each positive reward from those positions through the
 * visual-effects mediator. It therefore needs SetData to have run first.
 */
namespace Hollywood.Views.CareerViews
{
    using System.Collections.Generic;
    using Hollywood.Views.Rewards;
    using Hollywood.Views.VisualEffects;
    using FenbeVex.Game.CareerSystem;
    using FenbeVex.IoC;
    using FenbeVex.UserResourceEngine.Configs;
    using FenbeVex.UserResourceEngine.Models;
    using FenbeVex.Utilities;
    using UnityEngine;

    public class CareerTrainingJobWidget : AbstractCareerJobWidget
    {
        [Inject]
        private IVisualEffectsMediator visualEffectsMediator;

        [Header("Rewards")]
        [SerializeField]
        private RectTransform resourceHolder;
        [SerializeField]
        private RewardWidget resourcePrefab;

        /// <summary>
        /// Hold the last follower-points icon and the last other reward icon from ShowRewards; a
        /// second reward of the same kind overwrites the first.
        /// </summary>
        private Transform followerBonusTransform;
        private Transform cashBonusTransform;

        public override void SetData(CareerJobViewModel job, CareerViewModel viewModel)
        {
            base.SetData(job, viewModel);
            ShowRewards(job.GetRewards());
        }

        protected override void GiveRewardAnimated()
        {
            base.GiveRewardAnimated();

            var rewards = Job.GetRewards();
            foreach (var reward in rewards)
            {
                // Zero rewards are skipped here, although ShowRewards still shows them as " +0".
                if (reward.AbsValue <= 0) continue;
                // A throwaway config that carries only the reward sprite and a fixed id, built for
                // the animation call.
                var tempConfig = ScriptableObject.CreateInstance<GameResourceConfig>();
                tempConfig.sprite = reward.resource.sprite;
                if (reward.resource.type == GameResourceType.FollowerPoints)
                {
                    tempConfig.id = 10001;
                    visualEffectsMediator.AnimateResourceReward(tempConfig, followerBonusTransform.position);
                }
                else
                {
                    tempConfig.id = 10002;
                    visualEffectsMediator.AnimateResourceReward(tempConfig, cashBonusTransform.position);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            cashBonusTransform = null;
            followerBonusTransform = null;
        }

        private void ShowRewards(IEnumerable<GameResourceTransaction> resources)
        {
            // Clears earlier widgets, so calling SetData again does not stack rewards.
            resourceHolder.RemoveChildren();

            foreach (var res in resources)
            {
                var widget = Instantiate(resourcePrefab, resourceHolder);
                // An AbsValue of 25 shows as " +25", with a leading space.
                var value = string.Format(" +{0}", res.AbsValue);
                widget.SetData(value, res.resource.sprite, RewardWidget.LockState.None, string.Empty);
                // For positioning, any reward that is not FollowerPoints is treated as the cash
                // reward.
                if (res.resource.type == GameResourceType.FollowerPoints)
                {
                    followerBonusTransform = widget.ImageTransform;
                }
                else
                {
                    cashBonusTransform = widget.ImageTransform;
                }
            }
        }
    }
}
