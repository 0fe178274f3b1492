/*
 * Declares a popup for replacing a romance character. It shows indexed side characters, the
 * selected character and the new character.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.Game.RelationshipSystem;
using FenbeVex.Utilities;

namespace Hollywood.Views.RomanceViews
{
    public interface IRomanceCharacterReplacePopup : IPopUpView, IMonoBehaviour
    {
        /// <summary>
        /// Callbacks for the replace and close buttons are passed in here rather than exposed as
        /// events.
        /// </summary>
        void SetData(Action replaceButtonClicked, Action closeButtonClicked);
        void SetSideCharacter(int index, RelationshipCharacterViewData data);
        void SetSelectedCharacter(RelationshipCharacterViewData data);
        void SetNewCharacter(RelationshipCharacterViewData data);
    }
}
