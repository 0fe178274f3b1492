/*
 * Shows the player's career stats from a CareerViewModel: the milestone panel, follower level,
 * per-job follower and cash bonuses, and the specialization sprite. InitStats stores the model,
 * draws once, and subscribes to the model's OnJobComplete and to GameResourceEvent. The stats are
 * then redrawn after a job completes or after the points resource updates. OnDestroy removes both
 * subscriptions.
 */
namespace Hollywood.Views.CareerViews
{
    using Hollywood.Views.VisualEffects;
    using FenbeVex.Game.CareerSystem;
    using FenbeVex.IoC;
    using FenbeVex.IoC.Events;
    using FenbeVex.UI;
    using FenbeVex.UserResourceEngine.Events;
    using UnityEngine;
    using UnityEngine.UI;

    public class CareerPlayerStatsView : UIView, Injectable
    {
        [Inject]
        private IEventManager eventManager;

        [Inject]
        private IVisualEffectsMediator visualEffectsMediator;

        [SerializeField]
        private MilestonePanel milestonePanel;
        [SerializeField]
        private MilestonePanelMaxLevel milestonePanelMax;
        [SerializeField]
        private StandardText CurrentMilestoneTitle;
        [SerializeField]
        private StandardText CurrentMilestoneLevel;
        [SerializeField]
        private Image FollowerBonusIcon;
        [SerializeField]
        private StandardText FollowerBonusValue;
        [SerializeField]
        private Image CashBonusIcon;
        [SerializeField]
        private StandardText CashBonusValue;
        [SerializeField]
        private Image CareerSpazializationImage;

        private CareerViewModel viewModel;

        public void InitStats(CareerViewModel model)
        {
            // Each call subscribes OnJobCompleteHandler again, while OnDestroy unsubscribes it
            // once.
            viewModel = model;
            viewModel.OnJobComplete += OnJobCompleteHandler;
            UpdatePlayerStats();
            // When eventManager is null, only job completion triggers redraws.
            if (eventManager != null)
            {
                eventManager.AddListener<GameResourceEvent>(HandleGameResourceEvent);
            }
        }

        private void UpdatePlayerStats()
        {
            // Exactly one of the two milestone panels is active. The active one also becomes the
            // fly-in target for follower visual effects.
            bool maxLevel = viewModel.HasRechedMaxLevel();
            milestonePanelMax.gameObject.SetActive(maxLevel);
            milestonePanel.gameObject.SetActive(!maxLevel);
            if (maxLevel)
            {
                milestonePanelMax.UpdateView(viewModel);
                visualEffectsMediator.SetCareerFollowerView(milestonePanelMax.FlyInPoint);
            }
            else
            {
                milestonePanel.UpdateView(viewModel);
                visualEffectsMediator.SetCareerFollowerView(milestonePanel.FlyInPoint);
            }
            CurrentMilestoneTitle.text = viewModel.FollowerLevelName;
            CurrentMilestoneLevel.text = viewModel.GetFollowerLevelNotZero().ToString();
            FollowerBonusIcon.sprite = viewModel.CareerConfig.FollowersResourceConfig.sprite;
            // Bonus labels are built from a fixed format string, so a bonus of 5 shows "+5 per
            // job".
            FollowerBonusValue.text = string.Format("+{0} per job", viewModel.GetCurrentFolowerBonus);
            CashBonusValue.text = string.Format("+{0} per job", viewModel.GetCurrentCashBonus);
            CareerSpazializationImage.sprite = viewModel.GetCurrentMilestoneSprite();
        }

        private void OnJobCompleteHandler(CareerJobModel obj)
        {
            UpdatePlayerStats();
        }

        private void HandleGameResourceEvent(GameResourceEvent e)
        {
            switch (e.type)
            {
                case GameResourceEvent.GameResourceEventType.UpdateView:
                    // Only UpdateView events for the career's points resource trigger a redraw;
                    // other resources and other event types are ignored.
                    if (e.config != null && viewModel.IsPointsResource(e.config))
                    {
                        UpdatePlayerStats();
                    }
                    break;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // viewModel stays null if InitStats never ran.
            if (viewModel != null)
            {
                viewModel.OnJobComplete -= OnJobCompleteHandler;
            }
            if (eventManager != null)
            {
                eventManager.RemoveListener<GameResourceEvent>(HandleGameResourceEvent);
            }
        }
    }
}
