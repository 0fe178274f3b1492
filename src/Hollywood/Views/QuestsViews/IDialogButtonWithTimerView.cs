/*
 * Declares an injectable timed dialog button view. It is given the remaining time and its quest,
 * has a click event, and has Init and Hide calls plus position setting, fixing and reading.
 */
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace Hollywood.Views.QuestsViews
{
    public interface IDialogButtonWithTimerView : Injectable, IMonoBehaviour
    {
        /// <summary>
        /// Write-only property: the view receives the time left but does not expose it back, and
        /// MyQuest below works the same way.
        /// </summary>
        int TimeLeft { set; }
        event UnityAction OnButtonClick;
        QuestModel MyQuest { set; }
        void Init();
        void Hide();
        void SetPosition(Vector3 value);
        void FixPosition();
        Vector3 GetPosition();
    }
}
