/*
 * Next-button widget that adds a public StandardText field.
 */
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using UnityEngine.Events;

namespace Hollywood.Views.UI
{
    public class PopupNextButton3Widget : PopupNextButtonWidget { 
        public StandardText Text;
    }   
}
