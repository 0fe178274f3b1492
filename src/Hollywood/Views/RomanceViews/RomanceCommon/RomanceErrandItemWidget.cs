/*
 * Shows one errand option (title, duration, reward icon and min/max reward amounts) and raises
 * OnStartErrand when its button is clicked.
 */
using System;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews.RomanceCommon
{
    public class RomanceErrandItemWidget : UIView
    {
        public event Action OnStartErrand;

        [SerializeField] private StandardText titleText;

        [SerializeField] private StandardText durationText;

        [SerializeField] private StandardText minRewardText;
        [SerializeField] private StandardText maxRewardText;

        [SerializeField] private Image rewardIcon;

        public void SetData(
            string title, 
            string duration, 
            Sprite icon, 
            int min, 
            int max)
        {
            titleText.text = title;
            durationText.text = duration;

            minRewardText.text = min.ToString();
            maxRewardText.text = max.ToString();
            rewardIcon.sprite = icon;


            // Listeners are cleared before adding so calling SetData again keeps exactly one start
            // handler per click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => OnStartErrand?.Invoke());
        }
    }
}
