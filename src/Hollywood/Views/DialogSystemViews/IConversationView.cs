/*
 * Contract for a conversation bubble: its state (visibility, text, click callback, parent,
 * position, rect transforms, options panel) is read or set through properties, and its look is
 * changed through methods that switch style, colour and offset, place the pointer and name, and
 * set up and show clues. The character and phone conversation interfaces both extend it, and only
 * the phone one adds calls of its own.
 */
using System;
using FenbeVex.Core.UI;
using FenbeVex.DialogEngine.Scripts;
using FenbeVex.DialogEngine.Scripts.Nodes;
using UnityEngine;

namespace Hollywood.Views.DialogSystemViews
{
    /// <summary>
    /// The conversation bubble the ConversationManager drives (character or phone).
    /// </summary>
    public interface IConversationView : IUIView
    {
        bool Active { get; set; }
        string Text { get; set; }
        Action ClickAction { get; set; }
        /// <summary>
        /// ContentSizeFitterEnabled, ConversationType and MyDialog are write-only, so callers
        /// cannot read them back through this interface.
        /// </summary>
        bool ContentSizeFitterEnabled { set; }
        ConversationTypeEnum ConversationType { set; }
        RectTransform DialogViewRectTransform { get; }
        Vector2 InitOffsetPanelPos { get; }
        Dialog MyDialog { set; }
        Transform OptionsPanel { get; }
        Transform Parent { get; set; }
        Vector3 Position { get; set; }
        void Show();
        void Hide();
        void StartConversation();
        void SetTransparent();
        void ResetColor();
        void SetContext();
        void SetBigContext();
        void SetInternal();
        void SetDefault();
        void SetOffset(Vector2 offset);
        /// <summary>
        /// Calls that leave out visible pass true.
        /// </summary>
        void SetPointer(Dialog dialog, bool left, TextAnchor characterNameAnchor, bool visible = true);
        void SetName(string characterName, bool visible = true);
        void SetDialogViewActive(bool value);
        void EnablePokerScenePointer(Dialog dialog);
        void DisablePokerScenePointer();
        void InitClues(Dialog dialog);
        void ShowClues();
    }
}
