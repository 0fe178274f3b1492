/*
 * Tooltip for a career gear item showing its title, description, career icon and the cash and
 * follower bonuses. Init fills the text from the item config, the icon from the caller's career
 * view model and the rewards from the item's first gear bonus, then calls InitStart.
 */
using Hollywood.Views.DecorationViews;
using FenbeVex.Core.UI;
using FenbeVex.Game.CareerSystem;
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
    public class CareerGearTooltipView : AbstractTooltipView
    {
        [SerializeField] private FenbeVex.UI.StandardText title;
        [SerializeField] private FenbeVex.UI.StandardText description;
        [SerializeField] private Image careerIcon;
        [SerializeField] private RewardPanelView reward1;
        [SerializeField] private RewardPanelView reward2;

        /// <summary>
        /// The view model is only read for its icon; unlike the deco panel, this view does not own
        /// it or dispose it.
        /// </summary>
        public void Init(HomeItemConfig homeItem, CareerViewModel viewModel)
        {
            title.TextKey = homeItem.title.TextKey;
            description.TextKey = homeItem.description.TextKey;
            // Only the first gear bonus entry is used; an empty array throws.
            GameResourceConfig rewardResourceCashConfig = homeItem.careerGearBonus[0].CareerCashConfig;
            GameResourceConfig rewardResourceFollowerConfig = homeItem.careerGearBonus[0].CareerFollowerConfig;
            careerIcon.sprite = viewModel.CareerIcon;
            reward1.UpdatePanel(true, homeItem.careerGearBonus[0].CareerCashBonus, "+{0}", rewardResourceCashConfig.sprite);
            reward2.UpdatePanel(true, homeItem.careerGearBonus[0].CareerFollowerBonus, "+{0}", rewardResourceFollowerConfig.dropItemSprite);

            // Called last, after every field has been filled.
            InitStart();
        }
    }
}
