/*
 * Lists gesture choices in a popup: SetData clears the holder, creates one slot per config, and
 * forwards each slot's OnSelect to the popup's own OnSelect.
 */
using System;
using System.Collections.Generic;
using FenbeVex.RomanceSystem.Configs;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
namespace Hollywood.Views.RomanceViews.RomanceGestureTab
{

    public class RomanceGestureSelectionPopup : PopupView
    {
        public event Action<RomanceLeaderboardGestureConfig> OnSelect;

        [SerializeField] private RomanceGestureActivitySlotWidget _prefab;
        [SerializeField] private Transform _activitiesHolder;

        public override void Uninit()
        {
            base.Uninit();
            // Subscribers are dropped on Uninit so listeners from an earlier showing receive no
            // later selections.
            OnSelect = null;
        }

        public void SetData(IList<RomanceLeaderboardGestureConfig> gestureConfigs)
        {
            _activitiesHolder.RemoveChildren();
        
            foreach (var gestureConfig in gestureConfigs)
            {
                var slot = Instantiate(_prefab, _activitiesHolder);
                slot.SetData(gestureConfig);
                // The lambda reads the popup's OnSelect when the click happens, so subscribers
                // added after SetData still receive the selection.
                slot.OnSelect += (selectedConfig) => OnSelect.Dispatch(selectedConfig);
            }
        }
    }
}
