/*
 * Shows a locked slot with its unlock price. A click opens the unlock popup, and confirming there
 * pays the unlock cost and sets the slot's state data to empty.
 */
using System;
using FenbeVex.Audio;
using FenbeVex.Core.Utilities.Extensions.Enums;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab.RomanceGestureSlotWidgetComponents
{
    public class RomanceGestureSlotWidgetLockedState : RomanceGestureSlotWidgetAbstractState
    {
        [SerializeField] private StandardText _amount = default;
        [Inject] private PopUpManager _popUpManager = default;
        
        private RomanceGestureSlotLockedStateData _stateData;
        
        protected override string AnimationTriggerName => RomanceGestureSlotData.RomanceGestureSlotState.Locked.ToValueString();

        public RomanceGestureSlotWidgetLockedState()
        {
        }
        
        public override void Uninit()
        {
            _stateData = null;
            _amount.text = null;
            base.Uninit();
        }

        public override RomanceGestureSlotWidgetAbstractState SetData(int index)
        {
            base.SetData(index);
            _stateData = GetCustomStateData<RomanceGestureSlotLockedStateData>();
            var data = GetGameResourceTransactionFromRawData(_stateData.UnlockResources);
            // Only the first unlock transaction is shown, as the absolute value of its minValue,
            // so a stored cost of -50 reads as 50. UnlockResources must therefore convert to at
            // least one transaction.
            _amount.text = Math.Abs(data[0].minValue).ToString();

            return this;
        }

        protected override void OnAction()
        {
            // The same converted array is both shown in the popup and performed on confirm, so the
            // displayed price matches what is charged.
            var data = GetGameResourceTransactionFromRawData(_stateData.UnlockResources);
            var popup = _popUpManager.Show<RomanceGestureUnlockSlotPopup>();
            popup.SetData(data);
            // The popup's Uninit clears this event, so this handler lives only as long as this
            // showing of the popup.
            popup.OnSpeedUpButtonClicked += () =>
            {
                PerformeTransaction(data);
                SetStateData(new RomanceGestureSloteEmptyStateData());
            };
        }
    }
}
