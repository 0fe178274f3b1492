using Assets.FenbeVex.Common.Callback;
using FenbeVex.Game.CareerSystem;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
    /// <summary>
    /// Popup asking the player to start a quest; the callback gets success on Start and fail when
    /// the popup finishes hiding without Start.
    /// </summary>
    public class CareerJobQuestStartPopup : PopupView
    {
        [UnityEngine.SerializeField] private StandardText jobDescriptionText;
        [UnityEngine.SerializeField] private StandardText jobPrepDescriptionText;
        [UnityEngine.SerializeField] private StandardText timeText;
        [UnityEngine.SerializeField] private Button startButton;
        [Inject] private ITimeFormatter timeFormatter;

        private ICommitableDelegate callback;

        public void SetData(CareerJobConfig config, ICommitableDelegate callback)
        {
            this.callback = callback;
            headerText.text = config.Title.TextKey;
            jobDescriptionText.text = config.Description.TextKey;
            jobPrepDescriptionText.TextKey = CareerJobViewModel.GetQuestPreparationTaskDescription(config);
            UpdateTimerTitle(config);
            startButton.onClick.AddListener(OnStartClick);
        }

        private void OnStartClick()
        {
            // The callback is cleared before Hide so HideComplete does not also report fail.
            var startCallback = callback;
            callback = null;
            startCallback.CommitSuccess();
            Hide();
        }

        protected override void HideComplete()
        {
            base.HideComplete();
            // Fires only when the popup is hidden without Start, before the callback is cleared.
            if (callback != null)
            {
                callback.CommitFail();
            }
            startButton.onClick.RemoveAllListeners();
            callback = null;
        }

        private void UpdateTimerTitle(CareerJobConfig config)
        {
            // A quest time below 1 has no timer, so the time text is hidden.
            if (config.QuestTime < 1)
            {
                timeText.gameObject.SetActive(false);
                return;
            }
            timeText.text = timeFormatter.formatTime(config.QuestTime, false);
        }
    }
}
