/*
 * Pin counter bar that shows progress as a slider and "progress / total" text, optionally restarts
 * a countdown, and plays a Burst animation on every update after the first.
 */
using Hollywood.Views.UI;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomancePreparationPinCounterBarView : UIView, IRomancePreparationPinCounterBarView
    {
        [SerializeField] StandardText pinsText;
        [SerializeField] UnityEngine.UI.Slider slider;
        [SerializeField] Animator pinsAnimator;

        [SerializeField] UITimer timer;

        bool initialized;

        public void SetData(RomancePreparationPinCounterBarData data)
        {
            // Cast to float first to avoid integer division: 3 of 10 gives 0.3 and the text "3 /
            // 10".
            slider.value = (float) data.Progress / data.Total;
            pinsText.text = string.Format("{0} / {1}", data.Progress, data.Total);

            // Without a timeout the timer keeps its earlier data.
            if (data.TimeoutSeconds != null)
            {
                timer.SetData(new UITimerData { countdown = true, timeInSeconds = data.TimeoutSeconds.Value });
            }

            if (!initialized)
			{
				initialized = true;
			}
			else
			{
                pinsAnimator.SetTrigger("Burst");
			}
        }
    }
}
