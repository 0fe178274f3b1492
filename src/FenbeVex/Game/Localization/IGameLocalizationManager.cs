/*
 * Declares an injectable localization manager for the game whose only member is Init.
 */
using FenbeVex.IoC;
using FenbeVex.UserSystem;
using UnityEngine;
using FenbeVex.Utilities;
using FenbeVex.Localization;

namespace FenbeVex.Game.Localization
{
    public interface IGameLocalizationManager : Injectable
    {
        void Init();
    }
}
