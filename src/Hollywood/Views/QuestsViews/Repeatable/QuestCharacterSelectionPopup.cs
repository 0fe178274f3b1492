/*
 * Popup that lists the characters who can take a repeatable quest. Init() creates the character
 * map. Init(quest, …) first checks whether any character passes an ActivateQuestCommand built
 * without resource details. If one does, it adds one item per character with its own full command,
 * and clicking an enabled item executes that command and hides the popup; if none does, a red
 * message is added instead. OnClick simulates a click on a chosen or random item, and Uninit
 * removes the listeners and drops the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FenbeVex.Utilities;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.UI;
using FenbeVex.IoC;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.UserResourceEngine.Configs;

using UnityEngine;
using UnityEngine.UI;
using FenbeVex.UI;
using FenbeVex.Configs;
using Hollywood.Views.UI;

namespace Hollywood.Views.QuestsViews.Repeatable
{
    public class QuestCharacterSelectionPopup : PopupView, FenbeVex.QuestEngine.UI.IQuestCharacterSelectionPopup
	{
		[SerializeField]
        private GameObject itemPrefab;
        [SerializeField]
        private UnityEngine.UI.VerticalLayoutGroup container;

        [Inject]
        ICommandExecutor commandExecutor;
        
		/// <summary>
		/// Write-only; when set, OnClick clicks this character's item instead of a random one.
		/// </summary>
		public CharacterConfig characterToClick { private get; set; }

        public Dictionary<CharacterConfig, QuestCharacterSelectionViewItem> characterToButton 
        {
            get;
			private set;
        }

        public override void Init()
        {
            base.Init();

            // Must run before Init(quest, …), which adds to this map.
            characterToButton = new Dictionary<CharacterConfig, QuestCharacterSelectionViewItem>();
        }

        public void Init(QuestModel quest, AttachableCharacter[] characters, QuestConditionGameResource questConditionGameResource, IList<GameResource> resources)
        {

            // Clears old items, but not the map. Dictionary.Add throws for a character that is
            // already a key, so each character may appear only once per popup.
            this.container.gameObject.RemoveChildren();

            // This pre-check passes null for the resource condition and the resources. An item can
            // still come out disabled below, where the full command includes them.
            var somebodyIsUnlocked =
                    characters.Contains(
                    x=>
                    {
                        var unlockCommand = new ActivateQuestCommand(
                            quest,
                            null,
                            null,
                            x.character.id
                        );
                        unlockCommand.Inject();
                        return unlockCommand.CanExecute;
                    }
                );
            if (somebodyIsUnlocked)
            {
                foreach (var x in characters)
                {
                    var characterItem = Instantiate(this.itemPrefab, this.container.transform, false).As<QuestCharacterSelectionViewItem>();
                    characterItem.Init();
                    characterItem.Character = x.character;

                    var command = new ActivateQuestCommand(quest, questConditionGameResource, resources, x.character.id);
                    command.Inject();
                    bool isEnabled = command.CanExecute;
                    if (isEnabled)
                    {
                        // Each iteration captures its own item and command, so every button
                        // executes the command for its own character.
                        characterItem.button.onClick.AddListener(()=>CharcterButtonOnClick(characters, characterItem, quest, command));
                    }
                    characterItem.SetEnabled(isEnabled);

                    characterToButton.Add(x.character, characterItem);
                }
            }
            else
            {
                // The message is a new GameObject parented to the container, so the next Init's
                // RemoveChildren clears it.
                var errorText = new GameObject("CharactersUnavailable").AddComponent<StandardText>();
                errorText.autoSize = true;
                errorText.color = Color.red;
                errorText.transform.SetParent(this.container.transform, false);
                errorText.text = "All characters are unavailable right now";
            }
        }

        /// <summary>
        /// Only the command is used; the popup closes right after executing it.
        /// </summary>
        private void CharcterButtonOnClick(AttachableCharacter[] characters, QuestCharacterSelectionViewItem characterItem, QuestModel quest, ActivateQuestCommand customCommand)
        {
            commandExecutor.Execute(customCommand);
            this.Hide();
        }

        protected override void UpdateNextButtonWidget()
        {
            this.AddNextButton<PopupNextButton2Widget>();
        }

        public override void Uninit()
        {
            base.Uninit();

            // Requires a prior Init(); the map is set to null afterwards, so a second Uninit would
            // fail here.
            characterToButton.ForEach(x => x.Value.button.onClick.RemoveAllListeners());
            characterToButton = null;
        }

        
        public override void OnClick()
        {
            // Range is exclusive of its upper bound, so the index is 0..Count-1. With an empty map
            // it returns 0 and the loop clicks nothing.
            var characterIndex = UnityEngine.Random.Range(0, characterToButton.Count);

            var index = 0;
            foreach (var pair in characterToButton)
            {
                // The random index applies only when no character was set; otherwise the item
                // whose key matches is clicked.
                if (this.characterToClick == null)
                {
                    if (index == characterIndex)
                    {
                        pair.Value.button.gameObject.SimulateOnClick();
                        break;
                    }
                }
                else if(pair.Key == this.characterToClick)
                {
                    pair.Value.button.gameObject.SimulateOnClick();
                }
                index++;
            }
        }
	}
}
