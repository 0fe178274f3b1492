/*
 * Declares a gesture state that is entered with its owning gesture controller and is later exited.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;

namespace FenbeVex.GestureSystem
{
    public interface IGestureState : IState, Injectable, IController
    {
        void Enter(IGestureController controller);
        void Exit();
    }
}
