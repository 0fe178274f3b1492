/*
 * Declares an injectable simple task that takes a spawn parent transform and a character config
 * through setters. It exposes the resulting ICharacterView through a getter.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using UnityEngine;

namespace FenbeVex.Game.Characters
{
    public interface IInstantiateCharacterTask : ISimpleTask, Injectable
    {
        Transform SpawnParent { set; }
        CharacterConfig Character { set; }
        ICharacterView CharacterView { get; }
    }
}
