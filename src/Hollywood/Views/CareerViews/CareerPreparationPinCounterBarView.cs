/*
 * Shows a pin progress bar with a "progress / total" label. It plays a Burst trigger on every
 * update after the first and can either set a timer text or hide the timer panel.
 */
using Hollywood.Views.RomanceViews;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.CareerViews
{
    public class CareerPreparationPinCounterBarView : UIView, FenbeVex.Core.UI.IUIView, FenbeVex.Utilities.IMonoBehaviour, IRomancePreparationPinCounterBarView
    {
        [SerializeField]
        private StandardText pinsText;
        [SerializeField]
        private Animator pinsAnimator;
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private StandardText timer;
        [SerializeField]
        private Transform timerPanel;

        private bool initialized = false;

        public void SetData(RomancePreparationPinCounterBarData data)
        {
            // Progress 3 and Total 4 give a slider value of 0.75 and the label "3 / 4". A Total of
            // 0 gives a non-finite float instead of an exception.
            slider.value = (float)data.Progress / (float)data.Total;
            pinsText.text = string.Format("{0} / {1}", data.Progress, data.Total);
            // The first call only fills the bar; the Burst animation plays on each later call.
            if (!initialized)
            {
                initialized = true;
            }
            else
            {
                pinsAnimator.SetTrigger("Burst");
            }
        }

        public void SetTimer(string time)
        {
            timer.text = time;
        }

        public void DisableTimer()
        {
            timerPanel.gameObject.SetActive(false);
        }
    }
}
