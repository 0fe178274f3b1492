/*
 * A single option entry that shows text on its button and clears button handlers when destroyed.
 */
using UnityEngine;
using FenbeVex.IoC.MCVS;
using UnityEngine.UI;
using FenbeVex.UI;

namespace FenbeVex.AssetLoadingSystem
{
    public class ConfigLoadingOptionView : View
    {
        [SerializeField] private StandardText buttonText;

        [SerializeField]public Button button;

        public void SetData(string text)
        {
            this.buttonText.text = text;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears handlers on the Button found on this GameObject with GetComponent, not
            // through the serialized button field.
            var b = GetComponent<Button>();
            b.onClick.RemoveAllListeners();

        }
    }
}
