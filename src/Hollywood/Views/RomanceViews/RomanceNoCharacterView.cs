/*
 * Empty-state view whose title and description labels are both set from caller strings in one
 * SetData call.
 */
using FenbeVex.UI;
using UnityEngine;

namespace Hollywood.Views.RomanceViews
{
    public class RomanceNoCharacterView : UIView
    {
        [SerializeField] StandardText titleText;
        [SerializeField] StandardText descriptionText;

        public void SetData(string title, string description)
        {
            titleText.text = title;
            descriptionText.text = description;
        }
    }
}
