/*
 * Episode store item with a countdown. It copies an EpisodeConfig's sprites, texts and dollar
 * price into its fields and opens the info popup from the info button, like the plain episode
 * item, but its PopUpManager and ITimeProvider come from injection. Every frame, Update compares
 * the episode's special-offer expiration timestamp with the time provider's current timestamp.
 * While time remains it writes the formatted remaining time; once the offer has expired it
 * deactivates the remaining-time text.
 */
using FenbeVex;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.UI;
using FenbeVex.Utilities.TimeUtils;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.Utilities;

namespace Hollywood.Views.StoreViews
{
    public class StoreEpisodePurchaseItemSpecialOffer : UIView, IContentItem 
    {
        [Inject]
        PopUpManager popupManager;
        
        [Inject]
        ITimeProvider timeProvider;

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
        StandardText remainingTime;

        [SerializeField]
        Button infoButton;

        [SerializeField]
        GameObject infoPrefab;
        /// <summary>
        /// Set through Episode and read both by the info popup and by every Update.
        /// </summary>
        EpisodeConfig episode;

        public override void Init()
        {
            base.Init();
            
            infoButton.onClick.AddListener(ShowInfoWindow);
        }

        void ShowInfoWindow()
        {
            // The popup receives the stored episode right after it is shown, so its texts and
            // icons are built from this item's config.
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
                // Shows "$ " followed by realMoneyPrice; a price of 5 shows "$ 5".
                price.text = "$ " + value.realMoneyPrice;
                description.text = value.purchaseDescription;
            }
        }

        /// <summary>
        /// Update dereferences episode unconditionally, so Episode has to be assigned before the
        /// first frame runs.
        /// </summary>
        void Update()
        {
            int now = timeProvider.Timestamp;
            // Both timestamps are in seconds and are converted to DateTime so they can be
            // subtracted.
            System.DateTime stop = FenbeVex.Utilities.TimeUtils.TimeUtilities.FromTimestamp(episode.specialOfferExpirationTimestampSec);

            System.DateTime current = FenbeVex.Utilities.TimeUtils.TimeUtilities.FromTimestamp(now);

            // With an expiration of 1000 and a current timestamp of 940, delta is 60 seconds and
            // the text shows GetTimeFormat(60).
            System.TimeSpan delta = stop - current;

            if (delta.TotalSeconds > 0)
            {
                remainingTime.text = TimeUtilities.GetTimeFormat(delta.TotalSeconds);
            }
            else
            {
                // At zero or below the countdown object is deactivated; nothing in this class
                // activates it again.
                remainingTime.gameObject.SetActive(false); 
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            infoButton.onClick.RemoveAllListeners();
        }
    }
}
