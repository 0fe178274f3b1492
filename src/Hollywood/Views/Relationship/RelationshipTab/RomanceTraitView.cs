/*
 * Shows a romance trait's name and progress. The slider is hidden when progress is exactly 1. A
 * hidden trait swaps the icon for hiddenSprite; otherwise the icon keeps whatever sprite it
 * already has.
 */
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship.RelationshipTab
{
    public class RomanceTraitView : UIView
    {
        [SerializeField]
        private StandardText nameText;

        [SerializeField]
        private Image iconImage;

        [SerializeField]
        private Sprite hiddenSprite;

        [SerializeField]
        private Slider slider;

        public void SetData(RomanceTraitViewData data)
        {
            this.nameText.text = data.name;
            var progress = data.progress;
            this.slider.value = data.progress;

            if(progress == 1)
            {
                this.slider.gameObject.SetActive(false);
            }

            if (data.hidden)
            {
                this.iconImage.sprite = this.hiddenSprite;
            }
        }
    }
}
