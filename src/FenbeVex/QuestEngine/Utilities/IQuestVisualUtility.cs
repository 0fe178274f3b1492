using FenbeVex.Game.QuestSystem;
using UnityEngine;

namespace FenbeVex.QuestEngine.Utilities
{
    /// <summary>
    /// Spawns scene-based quest objects under the two given parent transforms.
    /// </summary>
    public interface IQuestVisualUtility
    {
        /// <summary>
        /// Spawning task pin and other objects that are scene based.
        /// </summary>
        QuestVisualModel SpawnObjects(ObjectsToBeSpawnedModel model, Transform questsObjectsTranform, Transform taskPinTransform);
    }
}
