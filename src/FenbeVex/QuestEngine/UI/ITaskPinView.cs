/*
 * Declares a task pin view with two SetData forms: one takes a raw name, click count, direction
 * and item, and the other takes a quest, a task id and a parameters callback. State switches are
 * reported together with the pin itself.
 */
using FenbeVex.Game.QuestSystem;
using FenbeVex.QuestEngine.Configs;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.Utilities;
using System;

namespace FenbeVex.QuestEngine.UI
{
    public interface ITaskPinView : IMonoBehaviour
    {
        event Action<TaskPinState, ITaskPinView> OnStateSwitched;

        string taskName { set; }
        int clickAmount { set; }
        DirectionEnum direction { set; }
        GameResourceConfig DiscoveryItem { get; set; }
        TaskPinState State { get; set; }
        bool IsDestroyed { get; }

        void Init();
        void SetData(string taskName, int clickAmount, DirectionEnum direction, GameResourceConfig discoveryItem, TaskPinType taskPinType);
        void SetData(QuestModel quest, int taskId, Action<TaskPinButtonParameters> TaskPinButtonParameters);
        void OnClick();
        void Hide();
    }
    /// <summary>
    /// Hidden is the first member, so it is the default value of TaskPinState.
    /// </summary>
    public enum TaskPinState
    {
        Hidden,
        Closed,
        OpenedLeft,
        OpenedRight
    }
}
