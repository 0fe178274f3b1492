/*
 * Instantiates a character's date state machine from the given FSM asset under the given parent,
 * passing the character id as its identifier. Callers set the four write-only properties before
 * Run. Run looks up the character config by id and hands it, together with the romance data, to
 * the state machine in a dictionary under the keys "character" and "characterData".
 */
using FenbeVex.Configs;
using FenbeVex.Game.StateMachines;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using NodeCanvas.StateMachines;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenbeVex.RomanceSystem
{
    public class CreateRomanceCharacterFSMTask : ISimpleTask
    {
        [Inject] private IStateMachineHelper stateMachineHelper;
        [Inject] private ICharacterCollectionConfig characterCollection;

        public string CharacterId { private get; set; }
        public RomanceCharacterData CharacterData { private get; set; }
        public FSM DateStateMachineAsset { private get; set; }
        public Transform Parent { private get; set; }

        public void Run(Action onComplete)
        {
            var character = characterCollection.GetCharacterConfig(CharacterId);
            var characterData = CharacterData;
            var dateStateMachineAsset = DateStateMachineAsset;
            var parent = Parent;
            var data = new Dictionary<string, object>()
            {
                ["character"] = character,
                ["characterData"] = characterData,
            };
            stateMachineHelper.InstantiateStateMachine(CharacterId, dateStateMachineAsset, parent, data);
        }
    }
}
