/*
 * Declares the queries that decide what a quest shows in a scene. These cover the objects to spawn
 * at a location, character transforms, the character that starts a dialog, task pins and dialog
 * positions. PrepareSceneObjects takes every collaborator it uses as a parameter, including a
 * logger, the dialog offsets and the quest utilities. GetCurrentQuestSceneObjects and
 * CanAddCharacter take the same quest and location inputs.
 */
using FenbeVex.Configs;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.Utilities;
using FenbeVex.SceneSystem;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.Game.QuestSystem.Utilities.Visual
{
    public interface IQuestVisualData
    {
        /// <summary>
        /// filterSceneObjectByScene selects whether scene objects are filtered by scene.
        /// transitionInProgress carries the location transition, if any.
        /// </summary>
        ObjectsToBeSpawnedModel PrepareSceneObjects(QuestModel quest, ICharacterCollectionConfig characters, LocationConfig currentLocation, LocationTransitionConfig transitionInProgress, bool filterSceneObjectByScene, IDialogOffsetsModel dialogOffsets, ILogger logger, IQuestUtilities questUtils);


        ObjectTransform GetCharacterTransform(QuestCharacter questCharacter);
        QuestCharacter GetStartDialogCharacter(QuestModel quest, IEnumerable<QuestCharacter> spawnedCharacters, ICharacterCollectionConfig characters);
        IList<QuestTaskPin> GetTaskPins(QuestConfig questConfig);
        /// <summary>
        /// This returns an array, while GetTaskPins returns an IList.
        /// </summary>
        QuestSceneObjects[] GetCurrentQuestSceneObjects(QuestModel quest, bool filterBySceneName, LocationConfig location);
        bool CanAddCharacter(QuestSceneObjects questSceneObjects, QuestModel quest, QuestCharacter questCharacter, LocationTransitionConfig locationTransition, LocationConfig location);
        /// <summary>
        /// This returns a Vector3 for a specific quest character, whereas
        /// IDialogOffsetsModel.GetDialogPosition returns a Vector2 for a scene type alone.
        /// </summary>
        Vector3 GetDialogPosition(QuestCharacter questCharacter, IDialogOffsetsModel offsetsModel, SceneType sceneType);
    }
}
