/*
 * Store list item for one episode offer. Setting Episode stores the config and copies its main and
 * character sprites, name, dollar price and purchase description into the serialized UI fields.
 * Init wires the info button to open a StoreEpisodePurchaseItemInfo popup, which receives the
 * stored episode, and OnDestroy clears the button's listeners. Episode must be assigned before the
 * info button is pressed, because the popup's setter reads the config's fields.
 */
using FenbeVex;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.IoC;

namespace Hollywood.Views.StoreViews
{
    public class StoreEpisodePurchaseItem : UIView, IContentItem 
    {
        [SerializeField]
        Image mainImage;

        [SerializeField]
        Image characterImage1;

        [SerializeField]
        Image characterImage2;

        [SerializeField]
        StandardText episodeName;

        [SerializeField]
        StandardText price;

        [SerializeField]
        StandardText description;

        [SerializeField]
        Button infoButton;

        [SerializeField]
        GameObject infoPrefab;
        /// <summary>
        /// Config last assigned through Episode; ShowInfoWindow passes it on to the popup.
        /// </summary>
        EpisodeConfig episode;

        public override void Init()
        {
            base.Init();
            infoButton.onClick.AddListener(ShowInfoWindow);
        }

        void ShowInfoWindow()
        {
			// The popup manager is resolved from the IoC container at click time instead of being
			// held in a field.
			var popupManager = this.Resolve<PopUpManager>();
            var infoWindow = popupManager.Show<StoreEpisodePurchaseItemInfo>(null, true, true, false, true);
            infoWindow.Episode = episode;
        }

        public EpisodeConfig Episode
        {
            get
            {
                return episode;
            }
            set
            {
                episode = value;
                mainImage.sprite = value.mainSprite;
                characterImage1.sprite = value.characterSprite1;
                characterImage2.sprite = value.characterSprite2;
                episodeName.text = value.episodeName;
                // The price is a dollar sign and a space before realMoneyPrice, so a price of 5
                // shows "$ 5".
                price.text = "$ " + value.realMoneyPrice;
                description.text = value.purchaseDescription;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes every click listener on the button, not only the one added in Init.
            infoButton.onClick.RemoveAllListeners();
        }
    }
}
