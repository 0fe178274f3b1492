/*
 * Shows a slot that is waiting out a gesture's cooldown. SetData fills in the avatar and the
 * rewards, then gives the countdown text, the progress slider and the stored start time and
 * duration to the injected timer. When the timer calls SetComplete, the slot's state data becomes
 * collect data with the same character and rewards, which moves the slot to the collect state.
 */
using Hollywood.Views.Rewards;
using FenbeVex.Core.Utilities.Extensions.Enums;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.UI;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab.RomanceGestureSlotWidgetComponents
{
    public class RomanceGestureSlotWidgetCooldownState : RomanceGestureSlotWidgetAbstractState
    {
        [SerializeField] private UnityEngine.UI.Image _characterImage = default;
        [SerializeField] private RewardsWidget _rewardsWidget = default;
        [SerializeField] private LocalizationText _cooldownText = default;
        [SerializeField] private Slider _progresSlider = default;
        [Inject] private Timer _timer = default;

        private RomanceGestureSloteCooldownStateData _stateData;
        
        public RomanceGestureSlotWidgetCooldownState()
        {
        }

        protected override string AnimationTriggerName => RomanceGestureSlotData.RomanceGestureSlotState.Cooldown.ToValueString();
        
        public override void Uninit()
        {
            // Stop the timer before clearing _stateData, so SetComplete cannot run afterwards and
            // read a null _stateData.
            _timer.StopTimer();
            _stateData = null;
            _characterImage.sprite = null;
            _progresSlider.value = 0;
            _cooldownText.text = null;
            _rewardsWidget.Reset();
            base.Uninit();
        }
        
        public override RomanceGestureSlotWidgetAbstractState SetData(int index)
        {
            base.SetData(index);
            _stateData = GetCustomStateData<RomanceGestureSloteCooldownStateData>();
            _characterImage.sprite = GetSelectedCharacterAvatarById(_stateData.CharacterId);
            var data = GetGameResourceTransactionFromRawData(_stateData.RewardResources);

            foreach (var reward in data)
            {
                _rewardsWidget.AddReward(reward.AbsValue, reward.resource);
            }
            
            // SetComplete is the timer's completion callback, and the countdown text is handed
            // over for the timer to update.
            _timer.Init(_cooldownText, SetComplete);
            _timer.InitSlider(_progresSlider, _stateData.CooldownInSeconds);
            // The start time comes from the stored state data, not from the current time, so
            // rebuilding this view measures from when the cooldown began instead of restarting it.
            _timer.StartTimer(_stateData.StartTimeInSeconds, _stateData.CooldownInSeconds);
            
            return this;
        }

        private void SetComplete()
        {
            // Carrying over the character id and raw rewards lets the collect state show the same
            // avatar and grant the same rewards that this cooldown displayed.
            SetStateData(new RomanceGestureSloteCollectStateData(_stateData.CharacterId, _stateData.RewardResources));
        }
    }
}
