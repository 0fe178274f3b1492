/*
 * Localized text component whose autoSize property reads and writes the inherited enableAutoSizing
 * flag.
 */
using FenbeVex.Localization;
using UnityEngine;

namespace FenbeVex.UI
{
    [ExecuteInEditMode]
    public class StandardText : LocalizationText, ILocalizedText
    {
        public bool autoSize
        {
            get { return enableAutoSizing; }
            set { enableAutoSizing = value; }
        }
    }
}
