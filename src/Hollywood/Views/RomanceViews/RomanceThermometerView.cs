/*
 * Thermometer bar showing romance progress, a pins label, named animations and an optional gate
 * marker. The marker is created lazily under the slider on first access, so any gate call
 * instantiates it. SetProgress keeps the marker's reached state in step with the slider, but only
 * while the marker is active.
 */
using FenbeVex.Core.UI;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceThermometerView : UIView, IUIView, IMonoBehaviour, IRomanceThermometerView
    {
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private StandardText pinsText;
        [SerializeField]
        private RomnaceGateIndicatorView gateIndicatorViewPrefab;

        private RomnaceGateIndicatorView gateIndicatorView;

        private RomnaceGateIndicatorView GateIndicatorView
        {
            get
            {
                // Uses Unity's overloaded null check, so an instance that was destroyed is
                // recreated.
                if (gateIndicatorView == null)
                {
                    gateIndicatorView = Instantiate(gateIndicatorViewPrefab, slider.transform);
                }
                return gateIndicatorView;
            }
        }

        public void SetGateActive(bool value)
        {
            GateIndicatorView.Active = value;
        }

        public void SetGatePercentage(float gatePercentage)
        {
            GateIndicatorView.SetGateData(slider, gatePercentage);
        }

        /// <summary>
        /// For example, with the gate at 0.6, progress 0.7 moves the slider and makes the active
        /// marker play its reached state.
        /// </summary>
        public void SetProgress(float progress)
        {
            slider.value = progress;
            if (GateIndicatorView.Active)
            {
                GateIndicatorView.UpdateSliderProgress(progress);
            }
        }

        public void SetPins(string value)
        {
            pinsText.text = value;
        }

        public void PlayAnimation(string animationName)
        {
            animator.Play(animationName);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
