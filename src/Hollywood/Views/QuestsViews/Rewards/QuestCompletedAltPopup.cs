/*
 * Quest-completed popup that sends every way of closing through Collect. The collect button,
 * OkButtonClicked and Hide all call Collect, which dispatches CloseClickAction unless closing has
 * already started, then hides through the base class. SetData only sets the title text.
 */
using UnityEngine;

using UnityEngine.UI;

using FenbeVex.UI;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.Utilities;


namespace Hollywood.Views.QuestsViews.Rewards
{
    public class QuestCompletedAltPopup : PopupView, IQuestCompletedAltPopup
    {
        [SerializeField]
        private ExtendedButton collectButton;
        [SerializeField]
        private StandardText questTitle;

        public override void Init()
        {
            base.Init();

            collectButton.onClick.AddListener(()=>this.OkButtonClicked());
        }

        /// <summary>
        /// Overridden so that closing from outside also dispatches the close action.
        /// </summary>
        public override void Hide()
        {
            this.Collect();
        }

        public override void OkButtonClicked()
        {
            this.Collect();
        }
        
        private void Collect()
        {
            if (!closingStarted)
            {
                this.CloseClickAction.Dispatch();
            }

            // Calls base.Hide, not this.Hide, which would loop back into Collect.
            base.Hide();
        }

        public void SetData(string title)
		{
            questTitle.text = title;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            collectButton.onClick.RemoveAllListeners();
        }
    }
}
