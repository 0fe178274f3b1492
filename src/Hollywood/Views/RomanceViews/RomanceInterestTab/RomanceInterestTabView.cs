/*
 * Fills the romance interest tab of a relationship view. It builds one entry per datable character
 * from the romance model, a count of those characters against the slot limit, and a placeholder
 * when there are none. It also builds a character view per entry, whose button events call into
 * the romance model. SetItems builds the item data and the slot text, and RenderCharacters reads
 * those items, so it depends on SetItems having run first. Selecting an item refreshes that
 * character's mood and, when a mood id comes back, executes a mood command built from the model's
 * mood config.
 */
using System.Collections.Generic;
using Hollywood.Views.Relationship.RelationshipTab;
using FenbeVex.Core.Utilities;
using FenbeVex.Core.Utilities.Extensions;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.IoC;
using FenbeVex.Localization;
using FenbeVex.RomanceSystem;
using FenbeVex.RomanceSystem.Configs;
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace Hollywood.Views.RomanceViews.RomanceInterestTab
{
    using FenbeVex.UserResourceEngine.Models;
    using UnityEngine.UI;

    public class RomanceInterestTabView : BaseRelationshipView, IRomanceInterestTabView
    {
        [SerializeField] private RomanceNoCharacterView noCharacterViewPrefab = default;
        [SerializeField] private StandardText relationshipSlotsText = default;
        [SerializeField] private RomanceCharacterView characterViewTemplate = default;
        
        [Inject] private IRomanceModel romanceModel = default;
        [Inject] private ILocalizationManager localization = default;
        [Inject] private FenbeVex.Controller.ICommandExecutor commandExecutor = default;
        
        /// <summary>
        /// Saved in SetItems so that SetCustomItems can choose whether to show the placeholder
        /// without reading the model again.
        /// </summary>
        private int databaleCharactersCount;
        /// <summary>
        /// Filled in RenderCharacters in the same order as items, so an item index also indexes the
        /// matching view.
        /// </summary>
        private IList<RomanceCharacterView> views;
        
        public RomanceInterestTabView()
        {
        }

        protected override void SetItems()
        {
            items = new List<BaseRelationshipCharacterViewData>();
            
            var helper = new RomanceInterestCharacterViewDataHelper();
            // The helper is injected from the container before Get, because Get relies on its
            // injected dependencies to build each entry.
            container.Inject(helper);
            
            var databaleCharacters = romanceModel.DatabaleCharacters;
            databaleCharactersCount = databaleCharacters.Count;
            
            foreach (var characterId in databaleCharacters)
            {
                var data = helper.Get(characterId);
                items.Add(data);
            }
            
            UpdateActiveRelationshipSlotText();
        }

        protected override void SetCurrentItem(int currentItemIndex)
        {
            // views is indexed with the item index, so this must only run after RenderCharacters
            // has filled it; a null id means no mood command is sent.
            var id = views[currentItemIndex].UpdateMood();
            if (id != null)
            {
                RomanceCharacterMoodConfig characterMoodConfig = romanceModel.GetCharacterMoodConfig(id);
                var command = new RomanceMoodCommand(id, characterMoodConfig.mood);
                // The command is injected before execution so it has its dependencies when the
                // executor runs it.
                command.Inject(); 
                commandExecutor.Execute(command);
            }
        }
        
        private void UpdateActiveRelationshipSlotText()
        {
            var helper = new RomanceSlotUpgradeHelper();
            helper.Inject();

            // The left number is the datable character count, so 2 characters against 5 slots
            // shows "2 / 5".
            var emptySlots = romanceModel.DatabaleCharacters.Count;
            var numSlots = helper.NumRomanceSlots;
            
            relationshipSlotsText.text = $"{emptySlots} / {numSlots}";
        }

        protected override void SetCustomItems()
        {
            //if player do not have characters
            
            if (databaleCharactersCount == 0)
            {
                // The placeholder is parented to this view's own transform, not to the character
                // panel.
                var noCharacterView = Instantiate(noCharacterViewPrefab, transform);

                // Tutorial completion selects which pair of localized header and description keys
                // the placeholder shows.
                if (romanceModel.TutorialModel.isComplete)
                {
                    noCharacterView.SetData(localization["romance.no.character.view.header.unlocked"],
                        localization["romance.no.character.view.description.unlocked"]);
                }
                else
                {
                    noCharacterView.SetData(localization["romance.no.character.view.header.locked"],
                        localization["romance.no.character.view.description.locked"]);
                }
            }
        }

        protected override void RenderCharacters()
        {
            var count = items.Count;
            views = new List<RomanceCharacterView>();
            // One transform slot per item, filled in the same loop, so itemTransforms and views
            // stay the same length as items.
            itemTransforms = new RectTransform[count];
            for (int i = 0; i < count; i++)
            {
                var itemData = items[i];

                var characterView = Instantiate(characterViewTemplate, characterViewPanel, false);
                views.Add(characterView);
                container.Inject(characterView);
                // The item goes through an as cast, so an item of another type would reach SetData
                // as null.
                characterView.SetData(itemData as RomanceCharacterViewData);
                itemTransforms[i] = characterView.As<RectTransform>();
                // Each button event forwards the character id from the view straight to the
                // romance model; revive also passes the view itself.
                characterView.callButtonEvent += characterId => { romanceModel.CallCharacter(characterId); };
                characterView.buttonClickEvent += characterId => { romanceModel.BreakupWithCharacter(characterId); };
                characterView.errandButtonEvent += characterId => { romanceModel.ErrandCharacter(characterId); };
                characterView.reviveButtonEvent += (characterId, romanceCharacterView) =>
                {
                    romanceModel.ReviveCharacter(characterId, romanceCharacterView);
                };
            }

            // Guard for the no-character case, because SetCurrentItem reads views[0].
            if (views.Count > 0)
            {
                SetCurrentItem(0);
            }
        }

        /// <summary>
        /// Explicit implementation of IRomanceTabView.transform that returns this component's own
        /// transform.
        /// </summary>
        Transform IRomanceTabView.transform => transform;
    }
}
