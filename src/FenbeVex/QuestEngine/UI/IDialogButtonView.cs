/*
 * Declares a dialog button tied to a character and a quest, extending Injectable and
 * IMonoBehaviour. It covers setup, click handling, visibility and placement of both the view and
 * its button.
 */
using UnityEngine.UI;
using UnityEngine;

using FenbeVex.DialogEngine.Scripts.Nodes;
using FenbeVex.QuestEngine.Models;
using FenbeVex.IoC;
using FenbeVex.Configs;
using FenbeVex.Utilities;

namespace FenbeVex.QuestEngine.UI
{

    public interface IDialogButtonView : Injectable, IMonoBehaviour
    {
        CharacterConfig character { get; set; }
        bool pointerRight { set; }
        QuestModel Quest { get; }
        Button Button { get; }
        bool StartDialog { get; set; }
        bool useOriginalPosition { get; set; }
        Dialog myDialog { set; }

        void Init();
        void SetData(CharacterConfig character, bool pointerRight, QuestModel quest);
        void SetActive();
        bool Activate { set; }

        void OnClick();

        void SetVisible(bool value);
        bool Visible { get; }

        void SetPosition(Vector3 value);
        void SetButtonPosition(Vector3 value);

        Vector3 GetPosition();
        /// <summary>
        /// Returns only the button's X position as an int, while GetButtonPosition returns the full
        /// Vector3.
        /// </summary>
        int GetButtonPositionX();
        Vector3 GetButtonPosition();

        void SetQuests(QuestModel[] quests);
        bool IsDestroyed { get; }
        void Hide();
    }
}
