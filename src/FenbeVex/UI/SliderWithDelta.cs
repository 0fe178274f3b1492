/*
 * Wraps a main slider and a delta slider behind write-only values, with helpers that make both
 * non-interactive or give both fill images one material.
 */
using UnityEngine.UI;
using UnityEngine;

namespace FenbeVex.UI
{
    public class SliderWithDelta : UIView
    {
        [SerializeField]
        protected Slider deltaSlider;
        [SerializeField]
        protected Slider slider;

        public float Value { set => slider.value = value; }
        public float DeltaValue { set => deltaSlider.value = value; }

        /// <summary>
        /// Запретить взаимодействие со слайдером
        /// </summary>
        public void Disable()
        {
            slider.interactable = false;
            deltaSlider.interactable = false;
        }

        public void SetMaterial(Material material)
        {
            // Requires each slider to have a fill rect carrying an Image.
            slider.fillRect.GetComponent<Image>().material = material;
            deltaSlider.fillRect.GetComponent<Image>().material = material;
        }
    }
}
