/*
 * Stages a player-and-NPC scene and then runs a conversation. It hides every character except
 * those two, moves the player to PlayerSpawnPosition, instantiates the NPC under NPCSpawnTranform,
 * and only then runs the conversation task. Each of the last three steps starts inside the
 * previous step's callback. All four settable properties must be set before Run.
 */
using System;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.UserResourceEngine.Configs;
using UnityEngine;
using FenbeVex.Game.Characters;
using FenbeVex.Configs;
using FenbeVex.Patterns;
using FenbeVex.IoC;
using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Utilities;

namespace FenbeVex.DialogEngine
{
    public class StartConversationTasks : ISimpleTask, Injectable, IStartConversationTasks
    {
        [Inject]
        IInstantiateCharacterTask instantiateCharacterTask;
        [Inject]
        IHideAllCharactersExceptTask hideAllCharactersExceptTask;
        [Inject]
        IMoveCharacterTask moveCharacterTask;
        [Inject]
        IStartConversationTask startConversationTask;
        [Inject]
        ICharacterCollectionConfig characterCollection;

        public Conversation Conversation { protected get; set; }
        public CharacterConfig NPCCharacter { protected get; set; }
        public Vector3 PlayerSpawnPosition { protected get; set; }
        public Transform NPCSpawnTranform { protected get; set; }

        public bool IsResourceUsedInConversation { get; protected set; }

        public void Run(Action OnComplete)
        {
            CharacterConfig PlayerCharacter = characterCollection.PlayerCharacterConfig;
            hideAllCharactersExceptTask.Characters = new[] { PlayerCharacter, NPCCharacter };
            instantiateCharacterTask.Character = NPCCharacter;
            instantiateCharacterTask.SpawnParent = NPCSpawnTranform;
            instantiateCharacterTask.Inject();
            // Runs with no callback, so the move below starts without waiting for hiding to
            // finish.
            hideAllCharactersExceptTask.Run(null);

            moveCharacterTask.Character = PlayerCharacter;
            moveCharacterTask.Position = PlayerSpawnPosition;
            moveCharacterTask.Run(() =>
            {
                instantiateCharacterTask.Run(() =>
                {
                    startConversationTask.Conversation = Conversation;
                    startConversationTask.Run(()=>
                    {
                        // Copied before OnComplete fires, so the caller can read the flag inside
                        // its callback.
                        IsResourceUsedInConversation = startConversationTask.IsResourceUsedInConversation;
                        OnComplete.Dispatch();
                    });
                });
            });
        }
    }
}
