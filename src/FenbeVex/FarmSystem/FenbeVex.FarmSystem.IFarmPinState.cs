/*
 * One state of a farm pin, entered with its controller and later exited.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Patterns;

namespace FenbeVex.FarmSystem
{
    public interface IFarmPinState : IState, Injectable, IController
    {
        void Enter(IFarmPinController controller);
        void Exit();
    }
}
