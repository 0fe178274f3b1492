/*
 * Declares a pin state that is entered with its controller and can then be exited or destroyed.
 */
namespace Hollywood.Views.QuestsViews.CashQuest
{
    public interface IPinState
    {
        void Enter(IPinController controller); 
        void Exit();       
        void Destroy();
    }
}
