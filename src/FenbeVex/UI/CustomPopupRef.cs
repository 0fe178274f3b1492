using System;
using FenbeVex.Core.Utilities;

namespace FenbeVex.UI
{
    /// <summary>
    /// A popup prefab that a config shows once, with the values for its exposed properties; the
    /// tag records that it was shown.
    /// </summary>
    [Serializable]
    public class CustomPopupRef
    {
        public PopupView popUp;
        public PropertyValue[] popUpValues;
        public string popupTag;
    }
}
