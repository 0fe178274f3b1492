/*
 * Declares a disposable pin controller that holds a view and a storage, and reads and sets an int
 * state.
 */
using System;

namespace Hollywood.Views.QuestsViews.CashQuest
{
    public interface IPinController :  IDisposable
    {
        IPinView View { get; } 
        IPinStorage Storage { get; }
        int GetState();
        void SetState(int state);
    }
}
