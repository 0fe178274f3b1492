/*
 * Declares a bonus pin tied to one quest task; SetData gives it quest, task id and progress, and
 * OnClickEvent passes the pin itself.
 */
using FenbeVex.QuestEngine.Models;
using FenbeVex.Utilities;
using System;

namespace FenbeVex.QuestEngine.UI
{
    public interface ITaskBonusPinView : IMonoBehaviour
    {
        QuestModel MyQuest { get; }
        int TaskId { get; }
        bool IsDestroyed { get; }
        event Action<ITaskBonusPinView> OnClickEvent;

        void Init();
        void SetData(QuestModel quest, int taskId, int progress);
        void OnClick();
        void Hide();
    }
}
