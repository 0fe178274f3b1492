/*
 * UI view that exposes its inspector-assigned image and text label read-only, so a sidebar can
 * fill in helper text after instantiating it from a prefab.
 */
using UnityEngine;
using FenbeVex.UI;
using UnityEngine.UI;

namespace Hollywood.Views.QuestsViews.Sidebar.HelperTexts
{
    public class HelperTextItem : UIView
    {
        [SerializeField]
        private Image image;

        [SerializeField]
        private StandardText label;

        public Image Image
        {
            get
            {
                return this.image;
            }
        }

        public StandardText Label
        {
            get
            {
                return this.label;
            }
        }
    }
}
