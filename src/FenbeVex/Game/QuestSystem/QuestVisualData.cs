/*
 * Works out what a quest should spawn in the current scene: which of its scene-object entries
 * apply, which characters appear and where, its task pins, the dialog button, and the slot for a
 * repeatable quest's attached character. PrepareSceneObjects drives the flow. It first refreshes
 * the quest's tasks, then filters the scene objects with GetCurrentQuestSceneObjects, and then
 * passes each character through CanAddCharacter before GetCharacterTransform turns it into a
 * transform. The dialog button is derived only after that, from the characters that passed, so its
 * speaker and position depend on the filtering. The injected checkpoint, resource and game config
 * services are used only to resolve a finished quest's end-event conversation.
 */
using System;
using System.Collections.Generic;
using FenbeVex.Configs;
using FenbeVex.Core.Patterns.Tuples;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.Game.QuestSystem.Utilities;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.QuestEngine.UI;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.Game.QuestSystem.Utilities.Visual;
using FenbeVex.Utilities;
using UnityEngine;
using FenbeVex.SceneSystem;
using FenbeVex.CheckpointSystem;

namespace FenbeVex.Game.QuestSystem
{
    /// <summary>
    /// Holds no state of its own beyond the injected services; every result is computed from the
    /// arguments passed in.
    /// </summary>
    public class QuestVisualData : IQuestVisualData
    {
        /// <summary>
        /// Character id that marks an entry as the dialog button anchor rather than a real
        /// character; when one is spawned, GetDialogButtonPosition takes its X and Y instead of
        /// offsetting from the speaker.
        /// </summary>
        private const string DIALOG_BUTTON_PLACEHOLDER = "SceneObject_1";
        /// <summary>
        /// Character id of the entry whose position becomes the spawn slot for a repeatable quest's
        /// attached character.
        /// </summary>
        private const string REPEATABLE_QUEST_CHARACTER_PLACEHOLDER = "SceneObject_RepeatableQuestPlaceholer";

        /// <summary>
        /// Passed, together with resUtils and gameConfig, to GetEndEventConversation when
        /// CharacterUsedInConversation checks a Finished quest.
        /// </summary>
        [Inject] private ICheckpointModel checkpoints;
        [Inject] private IResourceUtils resUtils;
        [Inject] private GameConfig gameConfig;

        /// <summary>
        /// The order of steps matters: tasks are updated before the pins are read, and characters
        /// are collected before the dialog button because the button's speaker is chosen from them.
        /// When filterSceneObjectByScene is false, scene objects are selected by state alone, but
        /// CanAddCharacter still compares each object's location with currentLocation.
        /// </summary>
        public ObjectsToBeSpawnedModel PrepareSceneObjects(QuestModel quest, ICharacterCollectionConfig characters, LocationConfig currentLocation, LocationTransitionConfig transitionInProgress, bool filterSceneObjectByScene, IDialogOffsetsModel dialogOffsets, ILogger logger, IQuestUtilities questUtils)
        {
            var model = new ObjectsToBeSpawnedModel();
            model.quest = quest;

            // Refreshes task progress first, so the pin lookup below maps the quest's current
            // tasksProgress entries.
            questUtils.UpdateTasks(quest);

            var sceneObjects = GetCurrentQuestSceneObjects(quest, filterSceneObjectByScene, currentLocation);
            var taskPins = GetTaskPins(quest.config);

            // One pin per tracked task, looked up by task id from the Accepted-state pins.
            // GetTaskPins returns null when there is no Accepted scene object or it has no pins,
            // and then the pin list stays empty; an unknown task id is not guarded here.
            model.taskPins = new List<QuestTaskPin>();
            if (taskPins != null)
            {
                model.taskPins = quest.vo.tasksProgress.Select(x => taskPins[x.taskId]);
                // Mathf.Clamp keeps each pin's vertical position between MaxPinYPosition.y (the
                // minimum) and MaxPinYPosition.z (the maximum). For example, with y = 100 and z =
                // 800, a pin at 950 becomes 800 and a pin at 50 becomes 100.
                model.taskPins.ForEach(x => x.pinPosY = Mathf.Clamp(
                    x.pinPosY,
                    QuestSceneObjects.MaxPinYPosition.y,
                    QuestSceneObjects.MaxPinYPosition.z));
            }

            model.characters = new List<MZTuple<QuestCharacter, ObjectTransform, bool>>();
            // Counts as outside only for an outdoor location with no transition running, so an
            // outdoor scene reads as not outside while a transition is in progress.
            model.outside = currentLocation.outdoor && transitionInProgress == null;

            foreach (var sceneObject in sceneObjects)
            {
                // Entries with no character config are dropped here, so every later check can read
                // character.id and character.isObject without a null test.
                List<QuestCharacter> characterList = sceneObject.questCharacters.FindAll(x => x.character != null);
                List<QuestCharacter> mainCharacters = characterList;

                // For an Active or Finished quest, the Accepted-state object can narrow to the
                // characters whose transition targets the current location. This happens only when
                // the arrival conversation has a location transition and at least one such
                // character exists; otherwise the full list is kept. Example: with three
                // characters and one transitioning here, only that one is considered.
                if (quest.State == QuestStateEnum.Active ||
                    quest.State == QuestStateEnum.Finished)
                {
                    if (sceneObject.state == QuestStateEnum.Accepted)
                    {
                        var conversation = quest.GetArrivalConversation();

                        if (conversation != null && conversation.HasLocationTransition)
                        {
                            var transitionCharacters = characterList.FindAll(x => x.LocationTransition != null && x.LocationTransition.location == currentLocation);
                            mainCharacters = transitionCharacters.Count > 0 ? transitionCharacters : characterList;
                        }
                    }
                }

                foreach (var character in mainCharacters)
                {
                    bool canAddCharacter = CanAddCharacter(sceneObject, quest, character, transitionInProgress,
                        currentLocation);

                    bool isTransitionChar = false;

                    // While a transition is in progress, only characters that carry their own
                    // transition may appear, whatever CanAddCharacter returned.
                    if (transitionInProgress && character.LocationTransition == null)
                    {
                        canAddCharacter = false;
                    }

                    if (canAddCharacter || isTransitionChar)
                    {
                        // Characters from a Finished-state object are flagged to force a position
                        // update; the flag travels as the third item of the tuple.
                        bool forceUpdatePosition = sceneObject.state == QuestStateEnum.Finished;
                        var addedCharacter = AddCharacter(character, forceUpdatePosition);
                        model.characters.Add(addedCharacter);
                    }
                }
            }

            // The speaker is looked up only among characters that passed the filters above, so a
            // speaker that was filtered out leaves the button null.
            model.dialogButton = GetDialogButtonData(quest, model.characters.Select(x => x.v1), characters, dialogOffsets, logger, currentLocation.sceneType);

            // repeatable quests
            if (quest.config.type == QuestTypeEnum.Repeatable &&
                quest.vo.characterAttachedId != null)
            {
                // Only the first scene object that holds the placeholder is used, and the
                // placeholder is then found again inside it with the same id test.
                var repeatableQuestSceneObject = sceneObjects.Find(x => x.questCharacters.Contains(z => z.character != null && z.character.id == REPEATABLE_QUEST_CHARACTER_PLACEHOLDER));

                if (repeatableQuestSceneObject != null)
                {
                    var placeholderQuestCharacter = repeatableQuestSceneObject
                        .questCharacters.Find(x => x.character != null && x.character.id == REPEATABLE_QUEST_CHARACTER_PLACEHOLDER);
                    var placeholderTransform = GetCharacterTransform(placeholderQuestCharacter);

                    model.repeatableQuestCharacter = new MZTuple<QuestCharacter, ObjectTransform>(placeholderQuestCharacter,
                        placeholderTransform);
                }
            }

            return model;
        }

        /// <summary>
        /// Pairs the character with its computed transform and the force-update flag, which
        /// defaults to false.
        /// </summary>
        private MZTuple<QuestCharacter, ObjectTransform, bool> AddCharacter(QuestCharacter questCharacter, bool forceUpdatePosition = false)
        {
            var transform = GetCharacterTransform(questCharacter);
            return new MZTuple<QuestCharacter, ObjectTransform, bool>(questCharacter, transform, forceUpdatePosition);
        }

        /// <summary>
        /// The position is the stored X/Y/Z plus a vertical correction: -156 for one character
        /// matched by config name, -210 for any other non-object character, and none for objects.
        /// Example: a non-object character stored at (400, 300, 0) lands at (400, 90, 0). Objects
        /// keep the identity rotation; characters are rotated about Y by GetRotation(false).
        /// </summary>
        public ObjectTransform GetCharacterTransform(QuestCharacter questCharacter)
        {
            var correctPostion = Vector3.zero;

            // HACK CHARACTER SIZE
            if (questCharacter.character.name == "CharacterData_Julie")
            {
                correctPostion = new Vector3(0, -156, 0);
            }
            else if (questCharacter.character.isObject == false)
            {
                correctPostion = new Vector3(0, -210, 0);
            }

            var pos = new Vector3(questCharacter.characterPosX, questCharacter.characterPosY, questCharacter.characterPosZ) + correctPostion;
            var scale = questCharacter.GetScale();
            var rot = questCharacter.character.isObject ? Quaternion.identity : Quaternion.Euler(0, questCharacter.GetRotation(false), 0);

            return new ObjectTransform { pos = pos, rot = rot, scale = scale };
        }

        /// <summary>
        /// A spawned placeholder entry with no transition takes priority, using its X and Y at the
        /// fixed depth -1700. Otherwise the position is offset from the start dialog character.
        /// Null entries log a warning and are skipped by the search. The only caller reaches here
        /// after confirming a start character exists.
        /// </summary>
        private Vector3 GetDialogButtonPosition(QuestModel quest, IEnumerable<QuestCharacter> availableCharacters, ICharacterCollectionConfig characterCollection, IDialogOffsetsModel offsetModel, ILogger logger, SceneType sceneType)
        {
            var startDialogCharacter = GetStartDialogCharacter(quest, availableCharacters, characterCollection);
            var dialogButtonPlaceholder = availableCharacters.Find(z =>
            {
                if (z != null && z.character != null)
                {
                    return z.character.id == DIALOG_BUTTON_PLACEHOLDER
                           && z.LocationTransition == null;
                }
                logger.LogWarning("TryToCreateDialogButton", "Null Character in quest: " + quest.config.name);
                return false;
            });

            var pos = dialogButtonPlaceholder == null
                ? GetDialogPosition(startDialogCharacter, offsetModel, sceneType)
                : new Vector3(dialogButtonPlaceholder.characterPosX, dialogButtonPlaceholder.characterPosY, -1700);

            return pos;
        }

        /// <summary>
        /// Returns null when the quest config has no conversations or when no spawned character can
        /// start the dialog. Otherwise it returns the view type (the repeatable variant for
        /// repeatable quests), the button position and the speaking character. The start character
        /// is resolved here and again inside GetDialogButtonPosition from the same inputs.
        /// </summary>
        private MZTuple<Type, Vector3, QuestCharacter> GetDialogButtonData(QuestModel quest, IEnumerable<QuestCharacter> availableCharacters, ICharacterCollectionConfig characterCollection, IDialogOffsetsModel offsetModel, ILogger logger, SceneType sceneType)
        {
            var conversations = quest.config.GetConversations();
            if (conversations.Length > 0)
            {
                var startDialogCharacter = GetStartDialogCharacter(quest, availableCharacters, characterCollection);

                if (startDialogCharacter != null)
                {
                    var viewType = quest.config.type == QuestTypeEnum.Repeatable ? typeof(IDialogRepeatableButtonView) : typeof(IDialogButtonView);
                    var buttonPos = GetDialogButtonPosition(quest, availableCharacters, characterCollection, offsetModel, logger, sceneType);
                    return new MZTuple<Type, Vector3, QuestCharacter>(viewType, buttonPos, startDialogCharacter);
                }
            }
            return null;
        }

        /// <summary>
        /// Uses three fallbacks in order: a spawned character flagged startDialog, then the spawned
        /// character matching the root dialog speaker of the current state's conversation, then the
        /// spawned player character found by its config id. Returns null when none of them was
        /// spawned.
        /// </summary>
        public QuestCharacter GetStartDialogCharacter(QuestModel quest, IEnumerable<QuestCharacter> spawnedCharacters, ICharacterCollectionConfig characters)
        {
            var startDialogCharacter = spawnedCharacters.Find(x => x.startDialog);

            if (startDialogCharacter == null)
            {
                var conversation = GetQuestStateConversation(quest);

                if (conversation != null)
                {
                    var rootDialog = conversation.GetRootDialog();
                    startDialogCharacter = spawnedCharacters.Find(x => x.character == rootDialog.character);
                }
            }

            if (startDialogCharacter == null)
            {
                var playerConfig = characters.GetCharacterConfig("CharacterData_PlayerF");
                startDialogCharacter = spawnedCharacters.Find(x => x.character == playerConfig);
            }

            return startDialogCharacter;
        }

        private Conversation GetQuestStateConversation(QuestModel quest)
        {
            // dialogIndex selects which conversation set applies. Available takes the call to
            // action; Accepted, Active or any repeatable quest takes the arrival conversation; any
            // other state gets null. Because Available is tested first, an Available repeatable
            // quest still gets its call to action.
            var questDialogs = quest.config.GetConversations().Length > 0 ? quest.config.GetConversations()[quest.vo.dialogIndex] : null;
            if (quest.State == QuestStateEnum.Available)
            {
                return questDialogs.callToAction;
            }
            else if (quest.State == QuestStateEnum.Accepted ||
                quest.State == QuestStateEnum.Active ||
                quest.config.type == QuestTypeEnum.Repeatable)
            {
                return questDialogs.arrival;
            }
            return null;
        }

        /// <summary>
        /// Reads pins only from the first Accepted-state scene object and returns the list stored
        /// on that object, so callers see those same pin objects.
        /// </summary>
        public IList<QuestTaskPin> GetTaskPins(QuestConfig questConfig)
        {
            var sceneObject = questConfig.GetQuestSceneObjects().Find(x => x.state == QuestStateEnum.Accepted);

            if (sceneObject == null || sceneObject.questTaskPins == null)
            {
                return null;
            }

            IList<QuestTaskPin> taskPins = sceneObject.questTaskPins;
            return taskPins;
        }

        /// <summary>
        /// Concatenates the pins of every scene object in config order, skipping objects without
        /// pins; the result is an empty list, never null, when no pins exist.
        /// </summary>
        public IList<QuestTaskPin> GetTaskPinsAllStates(QuestConfig questConfig)
        {
            IList<QuestTaskPin> taskPins = new List<QuestTaskPin>();
            List<QuestSceneObjects> sceneObjects = questConfig.GetQuestSceneObjects();

            foreach (var sceneObject in sceneObjects)
            {
                if (sceneObject.questTaskPins != null)
                {
                    taskPins.AddRange(sceneObject.questTaskPins);
                }
            }

            return taskPins;
        }

        /// <summary>
        /// Without scene filtering, an object matches when its state equals the quest's, the quest
        /// is Active, or the quest is repeatable. With filtering, objects without a location never
        /// match. The scene must equal the quest's state location, or the quest must be Active with
        /// a character transitioning here. The same state test then applies, except that a Finished
        /// quest also keeps its Accepted object. Example: a Finished, non-repeatable quest at its
        /// location keeps its Accepted and Finished objects but drops the Available one.
        /// </summary>
        public QuestSceneObjects[] GetCurrentQuestSceneObjects(QuestModel quest, bool filterBySceneName,
            LocationConfig location)
        {
            var allSceneObjects = quest.config.GetQuestSceneObjects().ToArray();
            var filteredSceneObjects = allSceneObjects.FindAll(sceneObject =>
            {
                bool isCorrectSceneObject = false;

                if (!filterBySceneName)
                {
                    isCorrectSceneObject = quest.State == sceneObject.state ||
                                            quest.State == QuestStateEnum.Active ||
                                            quest.config.type == QuestTypeEnum.Repeatable;
                }
                else if (sceneObject.location != null)
                {
                    var isCorrectSceneName = false;
                    var questStateLocation = quest.GetQuestStateLocation(quest.State);
                    if (questStateLocation != null)
                    {
                        isCorrectSceneName = (location == questStateLocation);
                    }

                    // Check for characters present in current scene after location transitions
                    var isCharacterPresentAfterTransition =
                        CharactersPresentInSceneAfterTransition(quest, sceneObject.questCharacters, location);

                    isCorrectSceneObject = isCorrectSceneName ||
                                           (quest.State == QuestStateEnum.Active &&
                                            isCharacterPresentAfterTransition);

                    if (isCorrectSceneObject == true)
                    {
                        isCorrectSceneObject = quest.State == sceneObject.state ||
                                               quest.State == QuestStateEnum.Active ||
                                               quest.config.type == QuestTypeEnum.Repeatable;

                        isCorrectSceneObject = isCorrectSceneObject || (quest.State == QuestStateEnum.Finished && sceneObject.state == QuestStateEnum.Accepted);
                    }
                }

                return isCorrectSceneObject;
            });

            return filteredSceneObjects.ToArray();
        }

        /// <summary>
        /// True when any of the given characters has a transition whose target is this location.
        /// </summary>
        private bool CharactersPresentInSceneAfterTransition(QuestModel quest,
            IList<QuestCharacter> questCharacters,
            LocationConfig location)
        {
            var charactersTransitionInScene = questCharacters.Contains(x =>
                x.LocationTransition != null &&
                x.LocationTransition.location == location);
            return charactersTransitionInScene;
        }

        /// <summary>
        /// Only pin-goal quests that are not Tappable are checked, and only against the first scene
        /// object for the given state; everything else yields false.
        /// </summary>
        private bool NumberOfSceneObjectsAfterTransitionIsLess(QuestConfig quest, QuestCharacter questCharacter,
            QuestStateEnum state)
        {
            bool lessObjectsExistOnState = false;
            if (quest.goalType == QuestGoalType.Pins && quest.type != QuestTypeEnum.Tappable)
            {
                var stateSceneObjects = quest.GetQuestSceneObjects().Find(x => x.state == state);
                if (stateSceneObjects != null)
                {
                    lessObjectsExistOnState = LessObjectsOnStateAfterTransition(stateSceneObjects, questCharacter);
                }
            }

            return lessObjectsExistOnState;
        }

        /// <summary>
        /// True only when the object has at least one transition character but fewer of them than
        /// non-transition ones, and the given entry is a non-transition one whose character id
        /// appears in no transition entry. Example: transitions {B} and others {A, B}; entry A
        /// gives true, while entry B gives false because id B also transitions.
        /// </summary>
        private bool LessObjectsOnStateAfterTransition(QuestSceneObjects stateSceneObjects, QuestCharacter questCharacter)
        {
            bool result = false;
            var transitionCharacters = stateSceneObjects.questCharacters.FindAll(x => x.LocationTransition != null);
            var otherCharacters = stateSceneObjects.questCharacters.FindAll(x => x.LocationTransition == null);
            if (transitionCharacters.Count > 0
                && transitionCharacters.Count < otherCharacters.Count)
            {
                bool charExistsInNonTransitionChars = false;
                bool charExistsInTransitionChars = false;
                foreach (var character in otherCharacters)
                {
                    if (character.character.id == questCharacter.character.id)
                    {
                        charExistsInNonTransitionChars = true;
                        break;
                    }
                }

                foreach (var character in transitionCharacters)
                {
                    if (character.character.id == questCharacter.character.id)
                    {
                        charExistsInTransitionChars = true;
                        break;
                    }
                }

                if (otherCharacters.Contains(questCharacter) && !transitionCharacters.Contains(questCharacter))
                {
                    if (charExistsInNonTransitionChars && !charExistsInTransitionChars)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// When the object's state differs from the quest's, a character is allowed if it speaks in
        /// the current conversation. A transition character on a non-Finished object instead
        /// depends only on its target location. Unused characters fall back to a location match for
        /// Finished quests with Accepted or Finished objects and for Active quests with Accepted
        /// objects, both with a last-transition check, and for Collected repeatable quests with
        /// Accepted objects.
        /// </summary>
        public bool CanAddCharacter(QuestSceneObjects questSceneObjects, QuestModel quest, QuestCharacter questCharacter, LocationTransitionConfig locationTransition, LocationConfig location)
        {
            var canAdd = true;
            if (questSceneObjects.state != quest.State)
            {
                canAdd = this.CharacterUsedInConversation(quest, questCharacter.character);
                if (questSceneObjects.state != QuestStateEnum.Finished && questCharacter.LocationTransition != null
                                                                      && questCharacter.LocationTransition.location != null)
                {
                    canAdd = questCharacter.LocationTransition.location == location;
                }
                else if (!canAdd)
                {
                    if (quest.State == QuestStateEnum.Finished)
                    {
                        if (questSceneObjects.state == QuestStateEnum.Accepted || questSceneObjects.state == QuestStateEnum.Finished)
                        {
                            canAdd = questSceneObjects.location.Equals(location);
                            if (canAdd)
                            {
                                canAdd = CanAddCharacterInActiveAndFinihsedStates(quest, questCharacter, questSceneObjects);
                            }
                        }
                    }
                    else if (quest.State == QuestStateEnum.Active && questSceneObjects.state == QuestStateEnum.Accepted)
                    {
                        canAdd = questSceneObjects.location.Equals(location);
                        if (canAdd)
                        {
                            canAdd = CanAddCharacterInActiveAndFinihsedStates(quest, questCharacter, questSceneObjects);
                        }
                    }
                    else if (quest.config.type == QuestTypeEnum.Repeatable &&
                             quest.State == QuestStateEnum.Collected &&
                             questSceneObjects.state == QuestStateEnum.Accepted)
                    {
                        canAdd = questSceneObjects.location.Equals(location);
                    }
                }
            }
            else if (questCharacter.LocationTransition != null)
            {
                // With no transition running, locationTransition is null, so a character that
                // carries its own transition is excluded.
                canAdd = questCharacter.LocationTransition == locationTransition;
            }
            else if (locationTransition != null)
            {
                canAdd = questSceneObjects.location == location;
            }
            else
            {
                canAdd =  questSceneObjects.location == location;
            }
            
            return canAdd;
        }

        /// <summary>
        /// Finds the last arrival dialog that has a location transition. If this object has
        /// characters tied to that transition, the given character must be one of them; in every
        /// other case it is allowed.
        /// </summary>
        private bool CanAddCharacterInActiveAndFinihsedStates(QuestModel quest, QuestCharacter questCharacter, QuestSceneObjects questSceneObjects)
        {
            var conversation = quest.GetArrivalConversation();
            if (conversation != null)
            {
                var dialogs = conversation.dialogs.FindAll(x => x.locationTransition);
                if (dialogs.Count > 0)
                {
                    var lastTransition = dialogs.Last().locationTransition;
                    if (lastTransition != null)
                    {
                        var charDecorations = questSceneObjects.questCharacters.FindAll(x => x.LocationTransition != null && x.LocationTransition == lastTransition);
                        if (charDecorations.Count > 0)
                        {
                            var charDecoration = charDecorations.Find(x => x == questCharacter);
                            if (charDecoration == null)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Only Accepted and Finished quests have a conversation to check; every other state
        /// returns false, which sends CanAddCharacter to its location fallbacks.
        /// </summary>
        private bool CharacterUsedInConversation(QuestModel quest, CharacterConfig character)
        {
            switch (quest.State)
            {
                case QuestStateEnum.Accepted:
                    return this.CharacterUsedInConversation(quest.GetArrivalConversation(), character);
                case QuestStateEnum.Finished:
                    return this.CharacterUsedInConversation(quest.GetEndEventConversation(checkpoints, resUtils, gameConfig), character);
            }

            return false;
        }

        /// <summary>
        /// A missing conversation counts as the character not being used.
        /// </summary>
        private bool CharacterUsedInConversation(Conversation conversation, CharacterConfig character)
        {
            var res = conversation != null && conversation.dialogs.Contains(x => x.character == character);
            return res;
        }

        /// <summary>
        /// The Y offset is always added, but the X offset is mirrored for a character facing left.
        /// Example: a character at x = 500 with offset 120 gets 620 facing right and 380 facing
        /// left. The depth is fixed at -1700, matching the placeholder branch.
        /// </summary>
        public Vector3 GetDialogPosition(QuestCharacter questCharacter, IDialogOffsetsModel offsetsModel, SceneType sceneType)
        {
            var offsetsVector = offsetsModel.GetDialogPosition(sceneType);
            // Get Offset depending on scene type
            var offsetX = offsetsVector.x;
            var offsetY = offsetsVector.y;
            var dialogPos = new Vector3(questCharacter.characterPosX + offsetX, questCharacter.characterPosY + offsetY, -1700);

            if (questCharacter.Direction == DirectionEnum.Left)
            {
                dialogPos = new Vector3(questCharacter.characterPosX - offsetX, dialogPos.y, dialogPos.z);
            }

            return dialogPos;
        }
    }
}
