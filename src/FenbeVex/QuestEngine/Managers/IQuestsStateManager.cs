/*
 * Declares the quest state manager. It is initialised with the quests model and user data, can
 * stop updating, reset or uninitialise, and exposes its current lifecycle state.
 */
using FenbeVex.IoC;
using FenbeVex.QuestEngine.Models;
using FenbeVex.UserSystem;

namespace FenbeVex.QuestEngine.Managers
{
    public interface IQuestsStateManager
    {
        void Init(IQuestsModel questsModel, UserDataModel user);
        void Uninit();
        void StopUpdate();
        void Reset();
        IGameLifecycleState CurrentState { get; }
    }
}
