/*
 * Holds every visual spawned for one quest: characters and props, task pins, bonus pins and the
 * dialog button. It also works out where the speaker's dialog bubble goes. AddSceneObject first
 * tries the quest character cache. On a miss it builds either a character view or a prop prefab,
 * attaches and initializes a SceneCharacter, and caches the result. Every non-null result, cached
 * or new, gets its animation view updated and is recorded in spawnedCharactersToView.
 * GetDialogPosition depends on that map, so characters must be added before a dialog position is
 * requested.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.SceneSystem;
using FenbeVex.Configs;
using FenbeVex.Core.UI;
using FenbeVex.Game.Characters;
using FenbeVex.Game.Clothes;
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.Utilities;
using UnityEngine;
using FenbeVex.Localization;
using FenbeVex.Game.FeatureSynchronization;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.QuestEngine.Utilities {
    public class QuestVisualModel : Injectable {
        [Inject] private DialogVisualUtility dialogVisualUtility;
        [Inject] private IWidgetManager widgetManager;
        [Inject] private IResourceManager resManager;
        [Inject] private DefaultCharacterManager defaultCharacterManager;
        [Inject] private IClothesLibrary clothesLibrary;
        [Inject] private IColorsLibrary colorsLibrary;
        [Inject] private ILocalizationManager localization;
        [Inject]
        private IFeatureActivationManager activationManager;


        /// <summary>
        /// Set by AddDialogButton; each call replaces the earlier reference.
        /// </summary>
        public IDialogButtonView dialogButton;
        public GameObject dialogButtonAnchorCharacter;

        public readonly QuestModel quest;

        public List<ITaskPinView> taskPins = new List<ITaskPinView>();
        public List<ITaskBonusPinView> taskBonusPins = new List<ITaskBonusPinView>();
        /// <summary>
        /// Keyed by quest character; adding the same key again overwrites its game object.
        /// </summary>
        public Dictionary<QuestCharacter, GameObject>
            spawnedCharactersToView = new Dictionary<QuestCharacter, GameObject>();
        /// <summary>
        /// Gets one entry per successful AddSceneObject call, so repeated characters appear more
        /// than once.
        /// </summary>
        public List<CharacterConfig> charactersUsedInQuest = new List<CharacterConfig>();

        public QuestVisualModel(QuestModel quest) {
            this.quest = quest;
        }

        /// <summary>
        /// The bubble points right when the speaker's Direction is Right. Throws when no speaking
        /// character can be resolved or when it has no spawned view.
        /// </summary>
        public DialogPosition GetDialogPosition(Dialog rootDialog, ICharacterCollectionConfig characters, bool isPokerScene) {
            var result = new DialogPosition();

            var speakingCharacter = GetCurrentSpeakingCharacter(characters, rootDialog);

            if (speakingCharacter == null) {
                throw new Exception($"Issue with quest {quest.config.name} can not get DialogPosition. " +
                    $"Quest is in state {quest.State}");
            }

            if (spawnedCharactersToView.TryGetValue(speakingCharacter, out var speakingCharacterView)) {
                result.pointerRight = speakingCharacter.Direction == DirectionEnum.Right;
                result.position = GetDialogPosition(speakingCharacter, speakingCharacterView, isPokerScene);
            } else {
                throw new Exception($"Requested quest character {speakingCharacter.character.name} is not spawned for quest {quest.config.name}" +
                                    $" . Quest is in state {quest.State}");
            }
            return result;
        }

        private Vector3 GetDialogPosition(QuestCharacter questCharacter, GameObject characterGameObject, bool isPokerScene) {
            var isProps = questCharacter.character.isObject;
            // The character's per-quest X and Y act as an offset with z 0, and props are flagged
            // so the dialog utility can place them differently.
            var questCharacterOffset = new Vector3(questCharacter.characterPosX, questCharacter.characterPosY, 0f);
            return dialogVisualUtility.GetDialogPosition(characterGameObject.transform, isPokerScene, isProps, questCharacter.Direction, questCharacterOffset);
        }

        private QuestCharacter GetCurrentSpeakingCharacter(ICharacterCollectionConfig characters, Dialog rootDialog) {
            QuestCharacter result = null;
            // Scans every entry without stopping, so when several spawned characters share the
            // dialog's config, the one enumerated last wins.
            foreach (var keyVal in spawnedCharactersToView) {
                if (keyVal.Key.character == rootDialog.character) {
                    result = keyVal.Key;
                }
            }
            // Falls back to the spawned entry whose config is the player config. If that fails
            // too, the result stays null and the caller throws.
            if (result == null) {
                var playerConfig = characters.GetCharacterConfig("CharacterData_PlayerF");
                result = spawnedCharactersToView.Find(x => x.Key.character == playerConfig).Key;
            }
            return result;
        }

        public ITaskBonusPinView AddTaskBonusPin(Transform parent, Vector3 position, QuestModel quest, int taskId, int progress) {
            var taskBonusPin = (ITaskBonusPinView)widgetManager.Show(typeof(ITaskBonusPinView), parent.transform,
                false, false, false);
            // The bonus pin is shown under the parent's transform and receives the quest, task id
            // and progress.
            taskBonusPin.SetData(quest, taskId, progress);
            var taskPos = position;
            // Depth is forced to -1700 in world space whatever z the input had, the same as for
            // task pins.
            taskPos.z = -1700;
            taskBonusPin.transform.position = taskPos;
            taskBonusPins.Add(taskBonusPin);
            return taskBonusPin;
        }

        [CanBeNull]
        private GameObject CreateSceneObject(QuestCharacter questCharacter,
            QuestModel quest, Transform parent) {
            var sceneObject = CreateSceneObjectView(questCharacter, quest, parent);
            // Render order is adjusted only when a prefab was actually instantiated.
            if (sceneObject != null) {
                ModifyRenderingOrderOfSceneObject(sceneObject, questCharacter);
            }

            return sceneObject;
        }

        [CanBeNull]
        private GameObject CreateCharacter(CharacterConfig characterConfig, QuestCharacter questCharacter) {
            GameObject result;
            // Non-player characters get a freshly built view. The player reuses the shared default
            // character view object, and no parent is applied to it here.
            if (!characterConfig.isPlayer) {
                result = CreateCharacterView(questCharacter.character, questCharacter, quest);
            } else {
                result = defaultCharacterManager.DefaultCharacterView.gameObject;
            }
            return result; 
        }

        public ITaskPinView AddTaskPin(float pinPosX, float pinPosY, string taskName, DirectionEnum direction, TaskPinType type, GameResourceConfig discoveryItem, Transform parent
            , int taskClickAmount) {
            // A plain holder object is placed at the pin's local X and Y, keeping its own z, and
            // the widget is shown as its child.
            var pinObject = new GameObject("TaskPinView");
            pinObject.transform.SetParent(parent);
            pinObject.transform.localPosition = new Vector3(pinPosX, pinPosY, pinObject.transform.localPosition.z);

            var taskPin = (ITaskPinView)widgetManager.Show(typeof(ITaskPinView), pinObject.transform, false, false, false);
            // taskName is treated as a localization key and translated before display.
            taskPin.SetData(localization.Get(taskName), taskClickAmount, direction, discoveryItem, type);
            var taskPos = taskPin.transform.position;
            taskPos.z = -1700;
            taskPin.transform.position = taskPos;
            taskPins.Add(taskPin);
            return taskPin;
        }

        [CanBeNull]
        public GameObject AddSceneObject(QuestCharacter questCharacter, QuestModel quest, QuestCharactersCache characterCache, Transform parent) {
            GameObject characterObject = null;
            var characterConfig = questCharacter.character;

            // A cache hit skips creation and SceneCharacter setup, but the animation update and
            // registration below still run.
            if (!characterCache.TryToGetCharacter(characterConfig, quest, out characterObject)) {
                // Configs flagged isObject become props from a prefab; everything else becomes a
                // character view.
                characterObject = !characterConfig.isObject ? CreateCharacter(characterConfig, questCharacter) :
                    CreateSceneObject(questCharacter, quest, parent);

                if (characterObject != null) {
                    // SceneCharacter is attached only to newly created objects, so cached objects
                    // are not given a second one.
                    var sceneCharacter = characterObject.AddComponent<SceneCharacter>();
                    sceneCharacter.InjectMono(null);
                    sceneCharacter.Init();

                    sceneCharacter.IsObject = questCharacter.character.isObject;

                    // Only non-null objects are cached, so a prop with no prefab is retried on the
                    // next call.
                    characterCache.AddCharacter(questCharacter.character, quest, characterObject);
                }
            }

            // When creation returns null (a prop with no prefab for the current state), nothing is
            // spawned and null is returned.
            if (characterObject == null) {
                return null;
            }
            var characterAnimation = characterObject.GetComponentInChildren<CharacterAnimationView>();
            if (characterAnimation != null) {
                // Runs on both cached and new objects, reapplying the config and the invisible
                // flag each time.
                UpdateCharacterAnimationView(characterObject, characterAnimation, questCharacter.character, questCharacter.invisible);
            }

            charactersUsedInQuest.Add(questCharacter.character);
            // Indexer assignment replaces any earlier view for this quest character rather than
            // throwing.
            spawnedCharactersToView[questCharacter] = characterObject;
            return characterObject;
        }

        [CanBeNull]
        private GameObject CreateSceneObjectView(QuestCharacter questCharacter, QuestModel quest, Transform parent) {
            GameObject spawnedObject = null;
            string prefabName = string.Empty;

            var characterConfig = questCharacter.character;
            // When a state is configured and the quest is in a different state, the second prefab
            // is used. For example, with objectQuestState Completed and the quest in another
            // state, characterSecondPrefabName is loaded, and an empty second name spawns nothing.
            // With state None, or a matching state, the primary prefab is used.
            if (characterConfig.objectQuestState != QuestStateEnum.None &&
                quest.State != characterConfig.objectQuestState) {
                if (!string.IsNullOrEmpty(characterConfig.characterSecondPrefabName)) {
                    prefabName = characterConfig.characterSecondPrefabName;
                }
            } else {
                prefabName = questCharacter.character.characterPrefabName;
            }

            if (!string.IsNullOrEmpty(prefabName)) {
                var prefab = resManager.Load<GameObject>(prefabName);
                // The loaded prefab is instantiated as a child of the given parent.
                spawnedObject = UnityEngine.Object.Instantiate(prefab, parent);
            }

            return spawnedObject;
        }

        /*
         * In Unity UI Engine is used weird logic of UI element`s rendering order in scene.
         * Correct visual sequence is: Rendered element -> other elements, which overrides Canvas`s sorting
         * -> elements, which don`t override Canvas`s sorting <- Rendered element
         */

        private void ModifyRenderingOrderOfSceneObject(GameObject sceneObject, QuestCharacter questCharacter) {
            // Only props marked renderOnTop that carry a Canvas get their own sorting; others keep
            // the parent canvas order.
            if (questCharacter.character.renderOnTop) {
                var canvas = sceneObject.GetComponent<Canvas>();
                if(canvas != null)
                    canvas.overrideSorting = true;
            }
        }

        [CanBeNull]
        private GameObject CreateCharacterView(CharacterConfig characterConfig, QuestCharacter questCharacter, QuestModel quest) {
            IList<ClothesConfig> outfit = null;
            IList<ColorConfig> colors = null;

            if (questCharacter != null) {
                outfit = questCharacter.characterClothes;
                colors = questCharacter.characterColors;
            }
            // A quest-specific outfit or palette is used only when present and non-empty;
            // otherwise the config defaults apply.
            var clothesToLoad = outfit != null && outfit.Count != 0 ? outfit : characterConfig.DefaultClothes;
            var colorsToLoad = colors != null && colors.Count != 0 ? colors : characterConfig.DefaultColors;

            var questCharacterView = dialogVisualUtility.CreateCharacterView(characterConfig, clothesToLoad, colorsToLoad);
            //if we want to play default animation for this state
            if (!string.IsNullOrEmpty(questCharacter.defaultAnimation)) {
                var characterView = questCharacterView.As<CharacterView>();
                characterView.PlayAnimation(questCharacter.defaultAnimation);
            }
            return questCharacterView;
        }

        private void UpdateCharacterAnimationView(GameObject characterGameObject, CharacterAnimationView characterAnimationView, CharacterConfig characterConfig, bool invisible = false) {
            // The config is assigned on every call. Injection and Init run only while the view
            // reports it is not yet initialized.
            characterAnimationView.Character = characterConfig;

            if (!characterAnimationView.Inited) {
                characterAnimationView.InjectMono(null);
                characterAnimationView.Init();
            }
            // Toggles the whole character object, so an invisible character stays spawned and
            // registered but inactive.
            characterGameObject.gameObject.SetActive(!invisible);
        }

        private int GetCharacterIndex(CharacterConfig characterConfig) {
            var characterName = characterConfig.name;
            var strlen = characterName.Length;
            var indexString = characterName[strlen - 1].ToString();
            return int.Parse(indexString) - 1;
        }

        public IDialogButtonView AddDialogButton(QuestCharacter questCharacter, Transform parent,
                                                 QuestCharacter dialogButtonPlaceholder = null) {
            IDialogButtonView dialogButton;
            // Repeatable quests load the repeatable button prefab; every other quest type loads
            // the standard dialog button.
            switch (quest.config.type) {
                case QuestTypeEnum.Repeatable:
                    dialogButton = resManager.LoadAndInstantiate<IDialogRepeatableButtonView>(parent, false);
                    dialogButton.Inject();
                    break;
                default:
                    dialogButton = resManager.LoadAndInstantiate<IDialogButtonView>(parent, false);
                    dialogButton.Inject();
                    break;
            }

            dialogButton.name = $"DialogButton_{quest.config.name}";
            dialogButton.StartDialog = questCharacter.startDialog;
            // Original positioning is enabled only when a placeholder character is passed.
            dialogButton.useOriginalPosition = dialogButtonPlaceholder != null;

            dialogButton.Inject();
            dialogButton.Init();

            // The button is pointed right when the character faces Right, and the quest is bound
            // to it.
            dialogButton.SetData(questCharacter.character, questCharacter.Direction == DirectionEnum.Right, quest);
            this.dialogButton = dialogButton;
            return dialogButton;
        }
    }
}
