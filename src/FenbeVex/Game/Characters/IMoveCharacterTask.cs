/*
 * Declares an injectable simple task that takes a character, a target position and a rotation.
 * Besides Run, it offers a separate MoveCharacterFast call.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using UnityEngine;

namespace FenbeVex.Game.Characters
{

    public interface IMoveCharacterTask : ISimpleTask, Injectable
    {
        Vector3 Position { set; }
        CharacterConfig Character { set; }
        Vector3 Rotation { set; }

        void MoveCharacterFast();
    }
}
