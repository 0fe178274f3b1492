/*
 * Shows a slot whose gesture reward is ready. SetData shows the selected character's avatar and
 * lists each reward resource, and a click grants those rewards and sets the slot's state data to
 * empty.
 */
using Hollywood.Views.Rewards;
using FenbeVex.Core.Utilities.Extensions.Enums;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.IoC;
using UnityEngine;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab.RomanceGestureSlotWidgetComponents
{
    public class RomanceGestureSlotWidgetCollectState : RomanceGestureSlotWidgetAbstractState
    {
        [SerializeField] private UnityEngine.UI.Image _characterImage = default;
        [SerializeField] private RewardsWidget _rewardsWidget = default;
        
        private RomanceGestureSloteCollectStateData _stateData;

        public RomanceGestureSlotWidgetCollectState()
        {
        }

        protected override string AnimationTriggerName => RomanceGestureSlotData.RomanceGestureSlotState.Collect.ToValueString();

        public override void Uninit()
        {
            _stateData = null;
            _characterImage.sprite = null;
            // SetData only ever adds rewards, so without this reset a reused component would also
            // list rewards from earlier data.
            _rewardsWidget.Reset();
            base.Uninit();
        }

        public override RomanceGestureSlotWidgetAbstractState SetData(int index)
        {
            base.SetData(index);
            _stateData = GetCustomStateData<RomanceGestureSloteCollectStateData>();
            _characterImage.sprite = GetSelectedCharacterAvatarById(_stateData.CharacterId);
            var data = GetGameResourceTransactionFromRawData(_stateData.RewardResources);

            foreach (var reward in data)
            {
                // AbsValue is used so that a reward amount always displays as a positive number,
                // whatever its stored sign.
                _rewardsWidget.AddReward(reward.AbsValue, reward.resource);
            }

            return this;
        }

        protected override void OnAction()
        {
            // The raw rewards are converted again here rather than kept from SetData, and they are
            // granted before the slot is set to empty.
            PerformeTransaction(GetGameResourceTransactionFromRawData(_stateData.RewardResources));
            SetStateData(new RomanceGestureSloteEmptyStateData());
        }
    }
}
