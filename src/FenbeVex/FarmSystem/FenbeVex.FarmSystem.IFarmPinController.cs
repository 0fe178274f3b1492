/*
 * Injectable controller that pairs a farm pin view with its model and steps through NumberOfStates
 * states via NextState.
 */
using Hollywood.Views.FarmViews;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;

namespace FenbeVex.FarmSystem
{
    public interface IFarmPinController: Injectable, IController
    {
        IFarmPinView View { get; }
        IFarmPinModel Model { get; }
        int NumberOfStates { get; }
        void NextState();
    }
}
