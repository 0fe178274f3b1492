/*
 * Shows a slide-in notice with a title and a list of rewards, and raises OnCollectClicked when its
 * collect button is tapped. UpdateWidgets wires the rewards panel and the button. The owner then
 * fills in the content through SetTitle and SetRewards.
 */
using System;
using System.Collections.Generic;
using Hollywood.Views.Rewards;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.Relationship
{
    public class RomanticAppointmentNotificationSlideInView : UIView
    {
        [SerializeField] [Header("UI")] private StandardText title;

        [SerializeField] private RewardsWidget rewardsPanel;
        [SerializeField] private ExtendedButton tapToCollectButton;

        public event Action OnCollectClicked;

        public override void UpdateWidgets()
        {
            base.UpdateWidgets();

            rewardsPanel.InjectMono();

            // The lambda reads OnCollectClicked only when a tap happens, so handlers subscribed
            // after this call still receive the event.
            tapToCollectButton.onClick.AddListener(() => OnCollectClicked.Dispatch());
        }

        public override void EditorUpdateWidgets()
        {
            base.EditorUpdateWidgets();

            rewardsPanel.Reset();
            // The loop runs four times (i = 0 to 3), so the editor preview shows four placeholder
            // rewards of 20 with no resource or sprite.
            for (int i = 0; i <= 3; i++)
            {
                rewardsPanel.AddReward(20, null, null, null, true);
            }
        }

        public void SetTitle(string title)
        {
            this.title.text = title;
        }

        public void SetRewards(List<GameResourceTransaction> rewards)
        {
            // Reset drops entries from an earlier call, so the panel shows only the given
            // transactions, in list order.
            rewardsPanel.Reset();
            foreach (GameResourceTransaction reward in rewards)
            {
                rewardsPanel.AddReward(reward.Value, reward.resource, reward.resource.sprite, null, true);
            }
        }
    }
}
