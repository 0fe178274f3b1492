/*
 * Popup that details an episode. Setting Episode fills the name, short description and long
 * description texts, then builds icon objects inside the character container. If the episode has
 * at least one new character image or a non-empty new location name, the container gets a plus
 * icon and one image per character sprite. A location also adds a location icon followed by a
 * green, auto-sized label. Clicking the click area hides the popup, and OnDestroy removes that
 * listener.
 */
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.StoreViews
{
	public class StoreEpisodePurchaseItemInfo : PopupView
	{
        [SerializeField]
        StandardText episodeName;

        [SerializeField]
        StandardText description;

        [SerializeField]
        StandardText largeDescription;

        [SerializeField]
        HorizontalLayoutGroup characterContainer;

        [SerializeField]
        Sprite plusIcon;

        [SerializeField]
        Sprite newLocationIcon;

        [SerializeField]
        Button clickArea;

        public override void Init()
        {
            base.Init();
            // Any click on the click area closes the popup through Hide with its default
            // arguments.
            clickArea.onClick.AddListener(() => Hide());
        }

        public FenbeVex.QuestEngine.Configs.EpisodeConfig Episode
        {
            set
            {
                episodeName.text = value.episodeName;
                description.text = value.purchaseDescription;
                largeDescription.text = value.purchaseLargeDescription;
                // Nothing is removed from the container first, so each assignment appends another
                // set of objects. For example, two character sprites and a location name produce
                // five children: the plus icon, two character images, the location icon and the
                // label.
                if (value.newCharactersImage.Length > 0 || !string.IsNullOrEmpty(value.newLocationName))
                {
                    var go = new GameObject("PlusIcon");
                    var image = go.AddComponent<Image>();
                    image.sprite = plusIcon;
					// Keeps the sprite's proportions when the horizontal layout group resizes the
					// image.
					image.preserveAspect = true;
                    // Passing false makes the new object take its local placement from the
                    // container instead of keeping its world position.
                    image.transform.SetParent(characterContainer.transform, false);

                    // Each character sprite becomes its own Image object, in array order, after
                    // the plus icon.
                    foreach (var sprite in value.newCharactersImage)
                    {
                        go = new GameObject("CharacterImage");
                        image = go.AddComponent<Image>();
                        image.sprite = sprite;
                        image.preserveAspect = true;
                        image.transform.SetParent(characterContainer.transform, false);
                    }

					//new location
					if (!string.IsNullOrEmpty(value.newLocationName))
					{
						go = new GameObject("NewLocationIcon");
						image = go.AddComponent<Image>();
						image.sprite = newLocationIcon;
						image.preserveAspect = true;
						image.transform.SetParent(characterContainer.transform, false);

						go = new GameObject("NewLocationLabel");
						var label = go.AddComponent<StandardText>();
						label.autoSize = true;
						label.color = Color.green;
						label.text = value.newLocationName;
						label.transform.SetParent(characterContainer.transform, false);
					}
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            clickArea.onClick.RemoveAllListeners();
        }
    }
}
