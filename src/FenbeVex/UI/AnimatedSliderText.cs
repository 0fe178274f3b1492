/*
 * Drives a slider and its value label together, either tweening from the last shown value to a new
 * target over half a second or jumping straight to it. The label is always written as current over
 * max.
 */
using FenbeVex.IoC.MCVS;
using FenbeVex.Utilities.Tweening;
using UnityEngine.UI;
using FenbeVex.IoC;

namespace FenbeVex.UI
{
    public class AnimatedSliderText : Injectable, IController
    {

        [Inject]
        private ITween tween;

        private const float ANIMATION_TIME = 0.5f;
        private Slider slider;
        private StandardText text;
        private int maxValue;
        private int endValue;
        private int currentValue;

        public AnimatedSliderText(Slider slider,StandardText text)
        {
            this.slider = slider;
            this.text = text;
        }
        
        
        public void SetProgress(int value, int max, bool animated)
        {
            this.endValue = value;
            this.maxValue = max;
            slider.minValue = 0;
            slider.maxValue = max;
            if (animated)
            {
                tween.Move(currentValue, endValue, ANIMATION_TIME, TweenType.linear,
                    (x) =>
                    {
                        SetCurrentValue(x);
                    },
                    () =>
                    {
                        // Completion reads endValue at that moment, so a later SetProgress call
                        // changes where this tween snaps.
                        SetCurrentValue(endValue);
                    });
            }
            else
                SetCurrentValue(endValue);
        }

        private void SetCurrentValue(float theEndValue)
        {
            if (slider == null || text == null)
                return;
            
            // The label gets a truncated value and the slider gets the raw float; a tween step of
            // 17.6 with max 100 puts 17.6 on the slider and shows "17 / 100".
            currentValue = (int)theEndValue;
            slider.value = theEndValue;
            text.text = $"{currentValue} / {maxValue}";
        }
        
        

    }
}
