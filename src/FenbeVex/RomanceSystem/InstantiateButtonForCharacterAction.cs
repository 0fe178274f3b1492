/*
 * Spawns a dialog button prefab beside a character's scene object and stores the button on the
 * blackboard. For the player, OnExecute takes the default character view's object. For anyone
 * else, it takes the object cached by the quest model. The button goes under that object's parent,
 * at the world position of its DialogPos child. Any UIView on the button is injected and
 * initialised, and the task ends with success. If no object is found, it throws instead of ending.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using FenbeVex.Configs;
using FenbeVex.Game;
using FenbeVex.Game.Characters;
using FenbeVex.IoC;
using FenbeVex.UI;
using System;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    /// <summary>
    /// Instantiate dialog button for characterr
    /// </summary>
    [Category("FenbeVex/RomanceSystem")]
    public class InstantiateButtonForCharacterAction : ActionTask
    {
        public BBParameter<CharacterConfig> character;
        public BBParameter<GameObject> buttonPrefab;
        [BlackboardOnly]
        public BBParameter<GameObject> saveDialogButtonAs;

        [Inject]
        private DefaultCharacterManager defaultCharacterManager;
        [Inject]
        private Game.ApplicationModels.GlobalViewModel globalViewModel;
        [Inject]
        private IContainer container;

        protected override string info
        {
            get { return "Instantiate dialog button for " + character + " as " + saveDialogButtonAs; }
        }

        protected override void OnExecute()
        {
            GameObject characterObj;
            if (!character.value.isPlayer)
            {
                characterObj = globalViewModel.quests.cachedCharacters.GetCharacterObject(character.value);
            }
            else
            {
                characterObj = defaultCharacterManager.DefaultCharacterView.gameObject;
            }

            // The comparison uses Unity's overloaded ==, so a destroyed object also counts as
            // missing here.
            if (characterObj == null)
            {
                throw new Exception("Can't find the object for character " + character);
            }

            Transform parent = characterObj.transform.parent;
            // Transform.Find with a plain name searches direct children only, so the character
            // object needs a DialogPos child or the position read below throws.
            Transform dialogPos = characterObj.transform.Find("DialogPos");
            var newCharacterDialog = GameObject.Instantiate(buttonPrefab.value);
            // worldPositionStays true keeps the spawn position through the reparent, and the next
            // line then moves the button onto DialogPos in world space.
            newCharacterDialog.transform.SetParent(parent.transform, true);
            newCharacterDialog.transform.position = dialogPos.position;

            var initializable = newCharacterDialog.GetComponent<UIView>();

            if (initializable != null)
            {
                // Need to init when it's not show on the canvas yet, otherwise there is no screen size issue
                container.Inject(initializable);
                initializable.Init();
            }

            // Writes the button to the bound blackboard variable so other tasks in the same graph
            // can reach it.
            saveDialogButtonAs.value = newCharacterDialog.gameObject;

            EndAction(true);
        }
    }
}
