/*
 * Displays a player image shop item that the player cannot buy yet, with text that describes the
 * requirement that unlocks it. Callers set Config for the title and Requirement for the icon and
 * requirement text. Turning the item's toggle on raises OnSelected with this view. Init also
 * listens for player image changes and re-applies Config so the title refreshes. OnDestroy removes
 * that listener, the toggle listeners and all OnSelected subscribers.
 */
using System;
using Hollywood.Configs;
using Hollywood.Models;
using FenbeVex.Configs;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.Store;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Hollywood.Views.PlayerImageViews
{
    public class PlayerImageShopItemLockedView : UIView, IPlayerImageShopItem
    {
        [SerializeField]
        StandardText description;
        [SerializeField]
        Image lockIcon;
        [SerializeField]
        StandardText resourceText;
        [SerializeField]
        Image resourceIcon;

        public event Action<IPlayerImageShopItem> OnSelected;
        PurchaseItem config;
        PurchaseItemRequirement requirement;
        private GlobalModel globalModel;

        public Toggle toggle { get { return this.As<Toggle>(); } }

        Transform IPlayerImageShopItem.transform { get { return base.transform; } }

        public PurchaseItemRequirement Requirement
        {
            get { return requirement; }
            set
            {
                // This local config is the game Config used to look up the character, not the
                // PurchaseItem held in the config field.
                var config = this.Resolve<Config>();
                var localizationManager = this.Resolve<ILocalizationManager>();

                this.requirement = value;

                resourceIcon.sprite = this.requirement.config.sprite;
                string requirementTextString;
                // A relationship requirement names its character: for example, a character
                // resource with value 3 fills the relationshiplevel format with the localized name
                // and 3. An experience requirement fills in only the level, and any other type
                // shows the literal text "other".
                switch (this.requirement.config.type)
                {
                    case GameResourceType.RelationshipLevel:
                        CharacterConfig characterConfig = config.Characters.GetCharacterByRelationshipResource(this.requirement.config);
                        string characterName = localizationManager.Get(characterConfig.characterName);
                        requirementTextString = string.Format(localizationManager.Get("shopitem.relationshiplevel.format"), characterName, this.requirement.value);
                        break;
                    case GameResourceType.ExperienceLevel:
                        requirementTextString = string.Format(localizationManager.Get("shopitem.experiencelevel.format"), this.requirement.value);
                        break;
                    default:
                        requirementTextString = "other";
                        break;
                }
                resourceText.text = requirementTextString;
            }
        }

        public PurchaseItem Config
        {
            get { return config; }
            set
            {
                config = value;

                // Only the first player image item of the purchase supplies the title.
                var playerImageItem = config.playerImageItems.First();
                description.TextKey = playerImageItem.item.title.TextKey;
            }
        }

        public override void Init()
        {
            base.Init();

            var thisItem = this;
            // The dispatch runs only when the toggle turns on, so deselecting raises nothing.
            toggle.onValueChanged.AddListener(delegate (bool t)
            {
                if (t)
                {
                    OnSelected.Dispatch(thisItem);
                }
            });
            this.globalModel = this.Resolve<GlobalModel>();
            // The subscription is skipped when the model or its player image is missing, and
            // OnDestroy makes the same check before removing it.
            if (globalModel != null && globalModel.playerImage != null)
            {
                globalModel.playerImage.OnChanged += OnPlayerImageModelChanged;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            OnSelected = null;

            toggle.onValueChanged.RemoveAllListeners();
            if (globalModel != null && globalModel.playerImage != null)
            {
                globalModel.playerImage.OnChanged -= OnPlayerImageModelChanged;
            }
        }

        private void OnPlayerImageModelChanged()
        {
            // Assigning the same purchase item again reruns the setter, which refreshes the title.
            Config = config;
        }
    }
}
