/*
 * Shows one required-resource row: the icon, the user's amount and the cost. The user's amount is
 * tinted with the serialized "has" or "has not" color, green and red by default.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.GameResourceSystem
{
    public class RequiredResourceView : ViewCollectionItem<RequiredResourceViewData>
    {
        [SerializeField]
        private Image image;
        [SerializeField]
        private StandardText userValueText;
        [SerializeField]
        private StandardText costValueText;
        [SerializeField]
        private Color userHasColor = Color.green;
        [SerializeField]
        private Color userHasNotColor = Color.red;

        public override void SetData(RequiredResourceViewData data)
        {
            this.image.sprite = data.sprite;
            this.userValueText.text = data.userValue;
            this.costValueText.text = data.requiredValue;
            // The tint follows only the userHas flag in the data; the two amount strings are never
            // compared here.
            this.userValueText.color = !data.userHas ? this.userHasNotColor : this.userHasColor;
        }
    }
}
