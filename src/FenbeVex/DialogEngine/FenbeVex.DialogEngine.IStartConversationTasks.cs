/*
 * Like the single-conversation task, but it also takes the NPC character config, player spawn
 * position and NPC spawn transform; every input is a write-only property.
 */
using FenbeVex.Configs;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using UnityEngine;

namespace FenbeVex.DialogEngine
{
    public interface IStartConversationTasks : ISimpleTask, Injectable
    {
        Conversation Conversation { set; }
        CharacterConfig NPCCharacter { set; }
        Vector3 PlayerSpawnPosition { set; }
        Transform NPCSpawnTranform { set; }
        bool IsResourceUsedInConversation { get; }
    }
}
