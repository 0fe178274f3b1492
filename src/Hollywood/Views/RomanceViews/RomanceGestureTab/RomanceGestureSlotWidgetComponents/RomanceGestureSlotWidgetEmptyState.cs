/*
 * Lets the player fill an empty slot. A click opens the gesture selection popup for this slot's
 * index. Choosing a gesture pays its required resources and puts the slot into cooldown from the
 * current timestamp, with the selected character and the gesture's rewards. It then asks the view
 * model to generate random slots and hides the popup.
 */
using FenbeVex.Core.Utilities.Extensions.Enums;
using FenbeVex.Game.RomanceSystem.Models.RomanceGestureTab;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab.RomanceGestureSlotWidgetComponents
{
    public class RomanceGestureSlotWidgetEmptyState : RomanceGestureSlotWidgetAbstractState
    {
        protected override string AnimationTriggerName => RomanceGestureSlotData.RomanceGestureSlotState.Empty.ToValueString();

        [Inject] private PopUpManager _popUpManager = default;
        [Inject] private ITimeProvider _timeProvider = default;
        
        public RomanceGestureSlotWidgetEmptyState()
        {
        }

        protected override void OnAction()
        {
            var popup = _popUpManager.Show<RomanceGestureSelectionPopup>();
            // The handler is attached before popup.SetData, so a selection made while the popup
            // fills in is not missed.
            popup.OnSelect += config =>
            {
                PerformeTransaction(config.RequiredResources);
                
                // Rewards are stored in raw form in the cooldown data, because the cooldown and
                // collect states convert them back with GetGameResourceTransactionFromRawData.
                SetStateData(new RomanceGestureSloteCooldownStateData(Data.SelectedCharacterId, _timeProvider.Timestamp, config.CooldownInSeconds, GetGameResourceTransactionRawFromTransactions(config.RewardResources)));
                GenerateRandomSlots();
                popup.Hide();
            };
            // The popup receives the gesture at this slot's Index from the view data read at the
            // last SetData.
            popup.SetData(Data.GetGestureByIndex(Index));
        }

        private void GenerateRandomSlots()
        {
            GestureViewModel.GenerateRandomSlots();
        }
    }
}
