/*
 * Next-button widget type that adds nothing to the base widget.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using UnityEngine.Events;

namespace Hollywood.Views.UI
{
    public class PopupNextButton2Widget : PopupNextButtonWidget { }
    
}
