/*
 * Declares an injectable gesture pin model. It holds its config, view data for characters and
 * required resources, and a selected character that can be read and set.
 */
using FenbeVex.Configs;
using FenbeVex.GameResourceSystem;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using System.Collections.Generic;

namespace FenbeVex.GestureSystem
{
    public interface IGesturePinModel : Injectable, IModel
    {
        IList<GestureCharacterViewData> CharacterViewData { get; }
        IList<RequiredResourceViewData> RequiredResourceViewData { get; }
        /// <summary>
        /// GetCharacterByIndex maps an int to a character config. The interface states no valid
        /// range for that index.
        /// </summary>
        CharacterConfig GetCharacterByIndex(int value);
        CharacterConfig SelectedCharacter { get; set; }
        GestureConfig Config { get; }
    }
}
