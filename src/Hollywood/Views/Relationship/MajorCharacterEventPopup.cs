/*
 * Shows a major character's sprite at native size, their name and a message, and titles the header
 * with the name of the character state. A Disabled character gets a material and a Locked one a
 * black color; other states leave the image's material and color as they were.
 */
using FenbeVex.Game.Characters;
using FenbeVex.RelationshipSystem;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.Relationship
{
    public class MajorCharacterEventPopup : PopupView, IMajorCharacterEventPopup
    {
        [SerializeField] private Image characterImage;
        [SerializeField] private StandardText characterNameText;
        [SerializeField] private StandardText messageText;
        [SerializeField] private Material diabledMaterial;


        /// <summary>
        /// Locked characters are tinted by changing the image's color.
        /// </summary>
        public void SetData(Sprite sprite, string nameText, CharacterState state, string message)
        {
            characterImage.sprite = sprite;
            // Resizes the image rect to the pixel size of the newly assigned sprite.
            characterImage.SetNativeSize();

            popupHeaderWidget.Title = state.ToString();
            characterNameText.text = nameText;
            messageText.text = message;
            switch (state)
            {
                case CharacterState.Disabled:
                    characterImage.material = diabledMaterial;
                    break;
                case CharacterState.Locked:
                    characterImage.color = Color.black;
                    break;
            }
        }
    }
}
