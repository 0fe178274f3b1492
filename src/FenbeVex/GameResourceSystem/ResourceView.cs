/*
 * Shows one resource entry by copying its sprite and its preformatted text from ResourceViewData
 * into the UI.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.GameResourceSystem
{
    public class ResourceView : ViewCollectionItem<ResourceViewData>
    {
        [SerializeField]
        private Image image;
        [SerializeField]
        private StandardText text;

        public override void SetData(ResourceViewData data)
        {
            this.image.sprite = data.sprite;
            this.text.text = data.text;
        }
    }
}
