/*
 * Declares an injectable simple task that is given a list of character configs through a
 * write-only property.
 */
using FenbeVex.Configs;
using FenbeVex.IoC;
using FenbeVex.Patterns;
using System.Collections.Generic;

namespace FenbeVex.Game.Characters
{
    public interface IHideAllCharactersExceptTask : ISimpleTask, Injectable
    {
        IList<CharacterConfig> Characters { set; }
    }
}
