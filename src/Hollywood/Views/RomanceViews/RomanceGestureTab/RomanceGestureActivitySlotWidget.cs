/*
 * Fills one gesture slot from a RomanceLeaderboardGestureConfig and reports when it is chosen. The
 * header and body are set by text key, and the required and reward resources are each drawn as a
 * row of RomanceGestureResourceItem instances from the same prefab. The select button raises
 * OnSelect with the config that was given to SetData.
 */
using System;
using FenbeVex.RomanceSystem.Configs;
using FenbeVex.UI;
using FenbeVex.Utilities;
using FenbeVex.UserResourceEngine.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceGestureTab
{
    public class RomanceGestureActivitySlotWidget : UIView
    {
        public event Action<RomanceLeaderboardGestureConfig> OnSelect;
        
        [SerializeField] private RomanceGestureResourceItem _prefab;
        [SerializeField] private StandardText _headerText;
        [SerializeField] private StandardText _bodyText;
        [SerializeField] private Transform _requiredResourcesHolder;
        [SerializeField] private Transform _rewardResourcesHolder;
        [SerializeField] private Button _selectButton;
    
        public void SetData(RomanceLeaderboardGestureConfig data)
        {
            UpdateTexts(data);
            UpdateResources(_requiredResourcesHolder, data.RequiredResources);
            UpdateResources(_rewardResourcesHolder, data.RewardResources);

            // The lambda captures data, so a click reports the config from this SetData call.
            _selectButton.onClick.AddListener(() => OnSelect.Dispatch(data));
        }

        private void UpdateResources(Transform holder, System.Collections.Generic.IEnumerable<GameResourceTransaction> resources)
        {
            // The holder is emptied first so it shows only the given list; an empty list leaves
            // the row blank.
            holder.RemoveChildren();

            foreach (var resource in resources)
            {
                var item = Instantiate(_prefab, holder);
                item.SetResource(resource);
            }
        }

        private void UpdateTexts(RomanceLeaderboardGestureConfig data)
        {
            // Sets text keys rather than literal text, so StandardText supplies the displayed
            // string.
            _headerText.TextKey = data.HeaderTextKey;
            _bodyText.TextKey = data.BodyTextKey;
        }
    }
}
