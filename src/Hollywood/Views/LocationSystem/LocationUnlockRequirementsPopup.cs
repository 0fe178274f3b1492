/*
 * Fills and runs a popup that shows what a locked location needs: its name, an optional preview
 * sprite, an optional character built from a config, a level text, and a requirement icon with a
 * description. SetData can be called again on the same popup, because it clears the previous
 * character before it adds a new one. Init wires the close button to OnClick, which only defers to
 * the base popup. OnDestroy removes the close button listeners. HasEnoughResource is a standalone
 * check against the player's current resource value.
 */
using FenbeVex.Configs;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.Utilities;
using Hollywood.Views.UI;

using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.LocationSystem
{
    public class LocationUnlockRequirementsPopup : PopupView
    {
        [SerializeField] StandardText locationNameText;
        [SerializeField] ExtendedButton closeButton;

        [SerializeField] Image previewImage;
        [SerializeField] Transform characterPlaceholder;

        [SerializeField] StandardText levelRequirementText;
        [SerializeField] Image requirementIcon;
        [SerializeField] StandardText requirementDescriptionText;
        [SerializeField] Transform requirementPanel;

        [Inject] private IGameResourceModel resModel;
        [Inject] private IResourceUtils resUtils;
        [Inject] private ICharacterFactory characterFactory;

        public override void Init()
        {
            base.Init();

            closeButton.onClick.AddListener(()=> OnClick());
        }

        public void SetData(Sprite previewSprite, string locationName, CharacterConfig characterConfig, string levelRequired, Sprite requirementIcon, string requirementDescription)
        {
            locationNameText.TextKey = locationName;
            requirementDescriptionText.TextKey = requirementDescription;

            // Clears characters from an earlier SetData call, so repeated calls do not stack
            // models in the placeholder.
            characterPlaceholder.transform.RemoveChildren();

            if (characterConfig != null)
            {
                // The character arrives through a callback once its bundle has loaded, so it may
                // be parented after SetData has returned.
                characterFactory.LoadBundleAndCreateCharacter(characterConfig, character => 
                {
                    // Passing false keeps the character's local position, rotation and scale, so
                    // it sits at the placeholder's origin.
                    character.transform.SetParent(characterPlaceholder.transform, false);
                    character.SetUILayer(8);
                    character.PlayAnimation("Idle");
                });
            }

            this.requirementIcon.sprite = requirementIcon;
            if (levelRequirementText != null)
            {
                levelRequirementText.text = levelRequired ?? string.Empty;

            }
            

            // A null sprite hides the icon instead of showing an empty image.
            this.requirementIcon.gameObject.SetActive(requirementIcon != null);
            // Like the assignment above, this line is skipped when levelRequirementText is null.
            if (levelRequirementText != null)
                levelRequirementText.gameObject.SetActive(levelRequired != null);

            // Without a preview sprite the image is deactivated; this branch never turns it back
            // on when a later call supplies a sprite.
            if (previewImage != null)
            {
                if (previewSprite != null)
                {
                    previewImage.sprite = previewSprite;
                }
                else
                {
                    previewImage.gameObject.SetActive(false);
                }
            }

            // The panel is hidden only when there is no icon, no level text and no character
            // config. For example, a null icon and null config with level "5" keep it visible.
            requirementPanel.gameObject.SetActive((requirementIcon != null || levelRequired != null || characterConfig != null));
        }
            
        public override void OnClick()
        {
            base.OnClick();
        }

        protected override void UpdateNextButtonWidget()
        {
            AddNextButton<PopupNextButton2Widget>();
        }

        /// <summary>
        /// Enough means the current value is at least minValue. For example, 40 against a minValue
        /// of 40 is true, and 39 is false.
        /// </summary>
        public bool HasEnoughResource(GameResourceTransaction transaction)
        {
            int playerValue = resUtils.GetValue(transaction.resource);
            return playerValue >= transaction.minValue;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            closeButton.onClick.RemoveAllListeners();
        }
    }
}
