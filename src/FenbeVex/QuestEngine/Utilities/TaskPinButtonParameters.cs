/*
 * Bundles the quest, task id, spawn position, pin type and discovery resource needed to place a
 * task pin button.
 */
using UnityEngine;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;

namespace FenbeVex.QuestEngine.Utilities
{
    public class TaskPinButtonParameters
    {
        public QuestModel quest;
        public int taskId;
        public Vector3 spawnPosition;
        public TaskPinType taskPinType;
        public GameResourceConfig discoveryItem;
    }
}
