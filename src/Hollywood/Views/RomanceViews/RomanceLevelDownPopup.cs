/*
 * Popup showing a level number that the caller passes in already formatted as text.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceLevelDownPopup : PopupView, IRomanceLevelDownPopup
    {
        [SerializeField] StandardText levelNumberText;

        public void SetData(string level)
		{
			levelNumberText.text = level;
		}
    }
}
