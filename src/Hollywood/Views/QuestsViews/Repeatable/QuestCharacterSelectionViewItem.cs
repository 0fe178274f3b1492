/*
 * One row of the character selection popup: a localised name and a character sprite, greyed out
 * and unclickable when the character cannot take the quest. Init records the image's normal
 * material, which SetEnabled(true) restores. Setting Character fills the label and loads the
 * sprite from the atlas.
 */
using FenbeVex.UI;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Configs;
using FenbeVex.Localization;
using FenbeVex.IoC;

using UnityEngine;
using UnityEngine.UI;
using FenbeVex.ResourcesEngine;

namespace Hollywood.Views.QuestsViews.Repeatable
{
    public class QuestCharacterSelectionViewItem : UIView
    {
        [SerializeField]
        private StandardText label;
        [SerializeField]
        private Image image;
        [SerializeField]
        private Material greyedOutMaterial;

        [Inject]
        private ILocalizationManager localization;
        [Inject]
        private Configs.Config globalConfig;
        [Inject]
        private IResourceManager resourceManager;

        private Material normalMaterial;
        private CharacterConfig character;

        public override void Init()
        {
            base.Init();
            // Needed before SetEnabled(true) can restore the normal look.
            normalMaterial = image.material;
        }

        public CharacterConfig Character
        {
            get { return character; }
            set
            {
                character = value;
                // character must be non-null; both the name key and the sprite path come from it.
                label.text = localization.Get(character.characterName);
                this.image.sprite = resourceManager.LoadSpriteFromAtlas(character.characterQuestSpritePath);
            }
        }

        public void SetEnabled(bool value)
        {
            image.material = !value ? greyedOutMaterial : normalMaterial;
            // Disabling the button component stops the row from reacting to clicks, while greying
            // only changes the image.
            button.enabled =  value;
        }
    }
}
