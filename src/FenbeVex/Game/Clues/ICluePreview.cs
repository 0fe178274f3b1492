/*
 * Declares an internal, injectable UI view. It is set up with Init, then given a clue resource
 * config and an is-new flag, and it exposes that clue again through Clue.
 */
using FenbeVex.Core.UI;
using FenbeVex.IoC;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Game.Clues
{
    internal interface ICluePreview : Injectable, IUIView, IMonoBehaviour
    {
        void Init();
        void SetData(GameResourceConfig clue, bool isNew);
        GameResourceConfig Clue { get; }
    }
}
